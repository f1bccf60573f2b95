/*
 * Lets a WPF PasswordBox take part in data binding, since its Password is not a dependency
 * property. Setting BindPassword to true subscribes to the box's PasswordChanged event. Each
 * change then copies Password into the attached BoundPassword, which a binding can carry onward,
 * and a BoundPassword set from outside is written into the box. The private UpdatingPassword flag
 * is true only while the box pushes its own value, which keeps that value from being written back
 * into the box.
 */
using System.Windows;
using System.Windows.Controls;



namespace PelcoPlugin.Helpers
{
    public static class PasswordHelper
    {
        /// <summary>
        /// Takes effect only on a PasswordBox whose BindPassword is true; otherwise changes to it
        /// are ignored.
        /// </summary>
        public static readonly DependencyProperty BoundPassword =
           DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordHelper),
           new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnBoundPasswordChanged)));

        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached(
            "BindPassword", typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, new PropertyChangedCallback(OnBindPasswordChanged)));

        /// <summary>
        /// A per-box flag, true only while HandlePasswordChanged runs.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword =
           DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false));

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox box = d as PasswordBox;
            
            // only handle this event when the property is attached to a PasswordBox
            // and when the BindPassword attached property has been set to true
            if ( box == null || !GetBindPassword(d) )
            {
                return;
            }
            
            // avoid recursive updating by ignoring the box's changed event
            box.PasswordChanged -= HandlePasswordChanged;

            string newPassword = (string)e.NewValue;
    
            // When the change came from the box itself, Password already holds this value, so it
            // is not assigned again while the user types.
            if (!GetUpdatingPassword(box))
            {
                box.Password = newPassword;
            }

            // Added back after the removal above, leaving exactly one subscription.
            box.PasswordChanged += HandlePasswordChanged;
        }

        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // when the BindPassword attached property is set on a PasswordBox, 
            // start listening to its PasswordChanged event

            PasswordBox box = dp as PasswordBox;

            if (box == null)
            {
                return;
            }

            // Changing from true to false unsubscribes and changing from false to true subscribes,
            // so the handler is never attached twice.
            bool wasBound = (bool)(e.OldValue);
            bool needToBind = (bool)(e.NewValue);

            if (wasBound)
            {
                box.PasswordChanged -= HandlePasswordChanged;
            }

            if (needToBind)
            {
                box.PasswordChanged += HandlePasswordChanged;
            }
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox box = sender as PasswordBox;

            // set a flag to indicate that we're updating the password
            SetUpdatingPassword(box, true);
            // push the new password into the BoundPassword property
            SetBoundPassword(box, box.Password);
            // Cleared straight away, so later BoundPassword changes from a binding are written
            // into the box again.
            SetUpdatingPassword(box, false);
        }

        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPassword);
        }

        public static string GetBoundPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(BoundPassword);
        }

        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            dp.SetValue(BoundPassword, value);
        }

        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
    }

}
