/*
 * License change codes, numbered from 1, so 0 names no code.
 */
namespace PelcoPlugin.Licensing {
    public enum VideoTriggerCodes {
        ActivateFromDemo = 1,
        IncreaseNumberOfLicenses = 2,
        DecreaseNumberOfLicenses = 3,
        SetNumberOfLicenses = 4,
        ExtendTrialPeriod = 5,
    }
}
