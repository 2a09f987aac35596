/*
 * A numeric spin box that holds a double clamped to a Min–Max range, shows it in ValueTextBox with
 * DecimalPlaces fixed decimals, and raises ValueChanged after changes. The repeat buttons, the Up
 * and Down keys and the mouse wheel all lead into Plus or Minus. Typed text is committed when the
 * box loses keyboard focus. Nearly every change ends in Update, which rewrites the text and fires
 * the event; ValueNoEvent is the setter that refreshes only the text. While Shift alone is held,
 * each step is a tenth of Increment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Media;

namespace newton2
{
    public sealed partial class NumericUpDown : UserControl
    {
        public NumericUpDown()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Writes the fields directly, so the clamping in the Value setter and the Increment
        /// setter's recomputation are both skipped; _Increment10Percent keeps its initial 0.1 here.
        /// No handler can be attached during construction, so Update only sets the text.
        /// </summary>
        public NumericUpDown(double Value, double Min, double Max, double Increment, int DecimalPlaces)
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
        /// Step used while Shift alone is held. Only the Increment setter keeps it at a tenth of
        /// Increment, so Increment 5 gives 0.5.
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

            // Clamps into [Min, Max], so with range 0–10 assigning 12 stores 10. Update then fires
            // ValueChanged even when the stored value did not change.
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

            // Clamps exactly as Value does but raises nothing, so setting it from a ValueChanged
            // handler cannot re-enter that handler.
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

            // Changing a bound neither re-clamps the current value nor refreshes the text; the
            // bound takes effect at the next set, step or commit.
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

            // The new precision appears only when the text is next rewritten; _Value itself is
            // never rounded to it.
            set
            {
                _DecimalPlaces = value;
            }
        }


        // Update
        private void Update()
        {
            // "F" plus DecimalPlaces 2 formats 3.14159 as "3.14". This affects display only, and
            // _Value keeps full precision.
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
            // The test is equality, so Shift together with Ctrl or Alt does not count and the full
            // Increment is used.
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                increment = _Increment10Percent;
            }
            // A step at the upper bound is refused with a beep and no event. Exact equality works
            // because the overshoot branch below stores _Max itself.
            if (_Value == _Max)
            {
                SystemSounds.Beep.Play();
                return;
            }


            // Overshoot snaps to Max instead of being refused. With value 9.5, Increment 1 and Max
            // 10, the result is 10, and the next Plus beeps.
            if (_Value + increment > _Max)
            {
                _Value = _Max;
            }
            else
            {
                _Value += increment;
            }
            
            this.Update();
        }
        private void Minus()
        {
            double increment = _Increment;
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                increment = _Increment10Percent;
            }
            // This mirrors Plus. With value 0.5, Increment 1 and Min 0, a step stores 0 and the
            // following Minus only beeps.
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
            this.Update();
        }
        protected void OnValueChanged(ValueChangedEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }


        /// <summary>
        /// NewValue must be a boxed double or the cast throws. It is stored without Min/Max
        /// clamping, then shown and announced through Update.
        /// </summary>
        private void UserControl_DependencyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            _Value = (double)e.NewValue;
            this.Update();
        }
        private void textBox1_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel event makes one step whatever the size of Delta, and a zero Delta does
            // nothing.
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
            // Double.TryParse without a culture argument reads the text in the current culture. A
            // parsed number is clamped as in Value, and Update fires ValueChanged even if the
            // number is unchanged.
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
                // Unparsable text is replaced by the last good value with a beep, and no event is
                // raised.
                ValueTextBox.Text = _Value.ToString("F" + _DecimalPlaces.ToString());
                SystemSounds.Beep.Play();
            }

        }
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Moving focus away makes the box lose keyboard focus, so the LostKeyboardFocus
                // handler commits the typed text.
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
