/*
 * A smaller numeric spin box with the same behaviour. It keeps a double clamped to [Min, Max],
 * shows it with DecimalPlaces fixed decimals, and raises ValueChanged through Update. Buttons,
 * arrow keys and the wheel step through Plus and Minus, and text is committed on loss of keyboard
 * focus. Each step result is rounded to six decimals before being shown. Shift alone shrinks the
 * step to a tenth of Increment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Media;

namespace newton2
{
    public sealed partial class NumericUpDownMini : UserControl
    {
        public NumericUpDownMini()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Fills the fields directly, so values are not clamped and _Increment10Percent is not
        /// recomputed from Increment. No handler can be subscribed yet, so Update only writes the
        /// text.
        /// </summary>
        public NumericUpDownMini(double Value, double Min, double Max, double Increment, int DecimalPlaces)
        {
            this.InitializeComponent();
            this._Value = Value;
            this._Min = Min;
            this._Max = Max;
            this._Increment = Increment;
            this._DecimalPlaces = DecimalPlaces;
            this.Update();
        }
        // Data
        double _Value = 5;
        double _Min = 0;
        double _Max = 10;
        double _Increment = 1;
        /// <summary>
        /// The Shift step. It is recomputed only by the Increment setter, as a tenth of the new
        /// value.
        /// </summary>
        double _Increment10Percent = 0.1;
        int _DecimalPlaces = 2;


        // Event
        public event ValueChangedHandler ValueChanged;

        // Getter/setter
        public double Value
        {
            get
            {
                return _Value;
            }

            // Out-of-range input snaps to the nearest bound: range 0–10 and input −3 store 0.
            // ValueChanged then fires unconditionally.
            set
            {
                if (value > _Max)
                {
                    _Value = _Max;
                }
                else if (value < _Min)
                {
                    _Value = _Min;
                }
                else
                {
                    _Value = value;
                }
                this.Update();
            }
        }
        public double ValueNoEvent
        {
            get
            {
                return _Value;
            }

            // Clamps the same way but only rewrites the text, so no ValueChanged reaches
            // listeners.
            set
            {
                if (value > _Max)
                {
                    _Value = _Max;
                }
                else if (value < _Min)
                {
                    _Value = _Min;
                }
                else
                {
                    _Value = value;
                }
                ValueTextBox.Text = _Value.ToString("F" + _DecimalPlaces.ToString()); // Just update the text field
            }
        }
        public double Min
        {
            get
            {
                return _Min;
            }

            // The current value is not re-clamped or redrawn when a bound moves.
            set
            {
                _Min = value;
            }
        }
        public double Max
        {
            get
            {
                return _Max;
            }

            set
            {
                _Max = value;
            }
        }
        public double Increment
        {
            get
            {
                return _Increment;
            }

            set
            {
                _Increment = value;
                _Increment10Percent = (value * 0.1);
            }
        }
        public int DecimalPlaces
        {
            get
            {
                return _DecimalPlaces;
            }

            // Takes effect only at the next text rewrite, and _Value is not rounded to it.
            set
            {
                _DecimalPlaces = value;
            }
        }


        // Update
        private void Update()
        {
            // Display only. With DecimalPlaces 3, the value 2.5 shows as "2.500".
            ValueTextBox.Text = _Value.ToString("F" + _DecimalPlaces.ToString());
            OnValueChanged(new ValueChangedEventArgs(_Value));
        }

        // Events
        private void repeatButton1_Click(object sender, RoutedEventArgs e)
        {
            Plus();
        }
        private void repeatButton2_Click(object sender, RoutedEventArgs e)
        {
            Minus();
        }

        private void Plus()
        {
            double increment = _Increment;
            // The test is strict equality with Shift, so any extra modifier falls back to the full
            // Increment.
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                increment = _Increment10Percent;
            }
            // At Max the step beeps and returns before Update, so no event fires.
            if (_Value == _Max)
            {
                SystemSounds.Beep.Play();
                return;
            }


            // A step that would pass Max lands on Max: 9.7 plus 1 with Max 10 gives 10.
            if (_Value + increment > _Max)
            {
                _Value = _Max;
            }
            else
            {
                _Value += increment;
            }
            // Repeated decimal steps accumulate binary error; 0.1 added to 0.2 gives
            // 0.30000000000000004, which rounding to six places stores as 0.3.
            _Value = Math.Round(_Value, 6);
            this.Update();
        }
        private void Minus()
        {
            double increment = _Increment;
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                increment = _Increment10Percent;
            }
            // At Min the step beeps and returns without raising ValueChanged.
            if (_Value == _Min)
            {
                SystemSounds.Beep.Play();
                return;
            }

            if (_Value - increment < _Min)
            {
                _Value = _Min;
            }
            else
            {
                _Value -= increment;
            }
            // Rounding after each decrement works the same way, so stepping down by 0.1 keeps
            // stored values short.
            _Value = Math.Round(_Value, 6);
            this.Update();
        }
        protected void OnValueChanged(ValueChangedEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }


        private void textBox1_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // One step is taken per wheel event regardless of the magnitude of Delta, and zero is
            // ignored.
            if (e.Delta > 0)
            {
                Plus();
            }
            else if (e.Delta < 0)
            {
                Minus();
            }
        }
        private void textBox1_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            double isDouble = 0.0;
            // Parsing follows the current culture's number format. Accepted values are clamped,
            // and Update fires even when the value is unchanged.
            if (Double.TryParse(ValueTextBox.Text, out isDouble))
            {
                if (isDouble > _Max)
                {
                    _Value = _Max;
                }
                else if (isDouble < _Min)
                {
                    _Value = _Min;
                }
                else
                {
                    _Value = isDouble;
                }
                this.Update();
            }
            else
            {
                // Invalid text reverts to the formatted last value with a beep and without an
                // event.
                ValueTextBox.Text = _Value.ToString("F" + _DecimalPlaces.ToString());
                SystemSounds.Beep.Play();
            }

        }
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Taking focus away from the text box triggers LostKeyboardFocus, which commits
                // the entry.
                FrameBorder.Focus();
            }
            else if (e.Key == Key.Up)
            {
                Plus();
            }
            else if (e.Key == Key.Down)
            {
                Minus();
            }

        }
    }
}
