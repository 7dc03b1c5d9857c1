/*
 * Edits a long value bit by bit through 32 Bit objects kept in step with the Value dependency
 * property in both directions. Toggling a Bit raises BitChanged, and OnBitChanged sets or clears
 * that bit in Value. Setting Value pushes each bit's state back into the Bit objects. Mask only
 * decides which bits are visible.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using WPF.Base.Annotations;

namespace FMB.WpfCore.UserControls.BitMask
{
    public sealed class BitMaskInput : Control
    {
        private const long DefaultValue = 0;
        private const BitMask DefaultMask = BitMask.OneByte;

        /// <summary>
        /// Two-way by default, so bit toggles made in the control flow back to a bound source.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(long),
                typeof(BitMaskInput),
                new FrameworkPropertyMetadata(DefaultValue, OnValueChanged)
                {
                    BindsTwoWayByDefault = true
                });

        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register(
                nameof(Mask),
                typeof(BitMask),
                typeof(BitMaskInput),
                new FrameworkPropertyMetadata(DefaultMask, BitMaskChanged));

        /// <summary>
        /// Value and Mask start at their defaults, which fire no change callbacks. Bit.From
        /// therefore has to produce the matching checked states and visibility itself. Handlers are
        /// attached after From returns, so the initial IsChecked assignments raise no BitChanged.
        /// </summary>
        public BitMaskInput()
        {
            DefaultStyleKey = typeof(BitMaskInput);
            IsTabStop = true;

            Bits = Bit.From(DefaultValue, DefaultMask);

            foreach (var bit in Bits)
            {
                bit.BitChanged += OnBitChanged;
            }
        }

        public long Value
        {
            get => (long)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public BitMask Mask
        {
            get => (BitMask)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public Bit[] Bits { get; }

        private void OnBitChanged(object sender, BitChangedEventArgs e)
        {
            // The shift uses a long so that bit 31 gives 2147483648 rather than a negative int.
            // For example, checking bit 3 while Value is 5 gives 5 | 8 = 13, and unchecking bit 0
            // gives 5 & ~1 = 4. Bits above 31 in Value are carried through unchanged.
            var change = 1L << e.BitNumber;
            var newVal = e.NewValue ? Value | change : Value & ~change;

            // This check stops the loop back from ChangeValue. Setting IsChecked there raises
            // BitChanged, but Value already holds the new number, so nothing is written again.
            if (Value == newVal)
            {
                return;
            }

            Value = newVal;
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((BitMaskInput)obj).ChangeValue((long)args.NewValue!);
        }

        private void ChangeValue(long value)
        {
            foreach (var bit in Bits)
            {
                var change = 1L << bit.BitNumber;
                
                // A bit is checked only when its bit in value is 1.
                bit.IsChecked = (value & change) == change;
            }
        }

        private static void BitMaskChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var input = (BitMaskInput)obj;

            if (ReferenceEquals(args.NewValue, args.OldValue))
            {
                return;
            }

            input.ChangeMask((BitMask)args.NewValue);
        }

        /// <summary>
        /// Changes only visibility; the checked states and Value are left as they are.
        /// </summary>
        private void ChangeMask(BitMask mask)
        {
            foreach (var bit in Bits)
            {
                bit.SetVisibility(mask);
            }
        }

        public class Bit : INotifyPropertyChanged
        {
            private bool _isChecked;

            private Bit(int bitNumber)
            {
                BitNumber = bitNumber;
            }

            public int BitNumber { get; }

            /// <summary>
            /// A 1-based label, so bit 0 is shown as 1.
            /// </summary>
            public int BitNumberHumanReadable => BitNumber + 1;

            public bool IsChecked
            {
                get => _isChecked;
                set
                {
                    // The event fires only on a real change, which is why the old value can be
                    // given as !value.
                    if (_isChecked == value)
                    {
                        return;
                    }

                    _isChecked = value;
                    OnPropertyChanged();

                    BitChanged?.Invoke(this, new BitChangedEventArgs(
                        bitNumber: BitNumber,
                        oldValue: !value,
                        newValue: value));
                }
            }

            public Visibility Visibility { get; private set; }

            /// <summary>
            /// Bits whose number is below the mask's integer value are visible. For example, a
            /// value of 16 shows bits 0 to 15. Visibility is a plain auto-property, so the change
            /// is announced explicitly.
            /// </summary>
            public void SetVisibility(BitMask mask)
            {
                Visibility = BitNumber < (int)mask
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                OnPropertyChanged(nameof(Visibility));
            }

            public static Bit[] From(long value, BitMask bitMask)
            {
                // Builds bits 0 to 31 and then reverses them, so Bits[0] is bit 31 and the last
                // element is bit 0.
                return Enumerable.Range(0, 32)
                    .Select(x =>
                    {
                        var bitIsHigh = 1L << x;
                        var isChecked = (value & bitIsHigh) == bitIsHigh;

                        return new Bit(x)
                        {
                            IsChecked = isChecked,
                            Visibility = x < (int)bitMask
                                ? Visibility.Visible
                                : Visibility.Collapsed
                        };
                    })
                    .Reverse()
                    .ToArray();
            }

            public event PropertyChangedEventHandler PropertyChanged;

            [NotifyPropertyChangedInvocator]
            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            public event EventHandler<BitChangedEventArgs> BitChanged;
        }

        public class BitChangedEventArgs : EventArgs
        {
            public BitChangedEventArgs(int bitNumber, bool oldValue, bool newValue)
            {
                BitNumber = bitNumber;
                OldValue = oldValue;
                NewValue = newValue;
            }

            public int BitNumber { get; }

            public bool OldValue { get; }

            public bool NewValue { get; }
        }
    }
}
