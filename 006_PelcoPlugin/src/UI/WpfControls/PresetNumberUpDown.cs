/*
 * A box that holds a preset number from 1 up: typing sets it, the Up and Down keys step it, and a
 * number below 1 or text that is not a number is put back to a valid number.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelcoPlugin.UI.WpfControls
{
    public class PresetNumberUpDown : TextBox
    {
        /// <summary>
        /// Value defaults to 1 and binds two-way by default. Every assignment passes through
        /// CoerceValue before OnValueChanged sees the result.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(decimal), typeof(PresetNumberUpDown),
            new FrameworkPropertyMetadata(1m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public PresetNumberUpDown()
        {
            Text = "1";
        }

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Drops the fraction, then lifts anything below 1 to 1. For example, 2.7 becomes 2, 0.4
        /// becomes 0 and then 1, and -3 becomes 1.
        /// </summary>
        private static object CoerceValue(DependencyObject d, object value)
        {
            decimal number = decimal.Truncate((decimal)value);
            return number < 1 ? 1m : number;
        }

        /// <summary>
        /// Copies the coerced number back into Text. The inequality check matters because setting
        /// Text runs OnTextChanged, which assigns Value again.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PresetNumberUpDown box = (PresetNumberUpDown)d;
            string text = ((decimal)e.NewValue).ToString();
            if (box.Text != text)
            {
                box.Text = text;
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            decimal number;
            // Text that does not parse leaves Value unchanged. If Value is already 1, typing "0"
            // also leaves the text as typed, because coercion yields the same value and no change
            // is raised.
            if (decimal.TryParse(Text, out number))
            {
                Value = number;
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Rewrites the text from Value, so leftover text such as "0" or "abc" is replaced by
            // the current valid number once focus leaves.
            Text = Value.ToString();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Down at 1 gives 0, which coercion turns back into 1. Handled keeps the keys from
                // also moving the caret.
                Value += e.Key == Key.Up ? 1 : -1;
                e.Handled = true;
            }
        }
    }
}
