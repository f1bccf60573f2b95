/*
 * Device class and subclass codes, plus IFactory, which builds Wrapper-derived objects either from
 * a uuid string or from the type alone. The values are set explicitly, so declaration order
 * doesn't match numeric order.
 */
namespace Dranetia.Mpf
{
    public enum DeviceSubclass
    {
        DVD_RW = 4,
        DVD_R = 3,
        CD_RW = 2,
        CD_R = 1,
        BSP15 = 5,
        None = 0
    };

    public enum DeviceClass
    {
        Network = 0,
        Decoder = 1,
        Encoder = 2,
        InternalDrive = 3,
        RemovableDrive = 4,
        OpticalDrive = 5,
        AudioRender = 7,
        VideoRender = 6,
        AudioCapture = 9,
        VideoCapture = 8
    };

    public interface IFactory
    {
        T Create<T>(string uuid) where T : Wrapper;

        T Create<T>() where T : Wrapper;
    }
}
