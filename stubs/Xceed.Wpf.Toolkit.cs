// Replaces Xceed.Wpf.Toolkit (IntegerUpDown, DoubleUpDown, TimeSpanUpDown): a small stand-in
// with only the members SelvaTro uses.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A text box with up and down buttons for a nullable value. Typed text is taken on Enter or
    /// when the box loses focus; an empty box takes DefaultValue. Value stays within Minimum and
    /// Maximum, and ValueChanged is raised whenever it changes.
    /// </summary>
    public abstract class UpDownBase<T> : ContentControl where T : struct, IComparable<T>
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(T?), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register(
            nameof(DefaultValue), typeof(T?), typeof(UpDownBase<T>), new PropertyMetadata(null));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(T?), typeof(UpDownBase<T>), new PropertyMetadata(null, OnLimitChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(T?), typeof(UpDownBase<T>), new PropertyMetadata(null, OnLimitChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(UpDownBase<T>));

        readonly TextBox box = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        protected UpDownBase()
        {
            var up = new RepeatButton { Content = "▲", FontSize = 7, Focusable = false };
            var down = new RepeatButton { Content = "▼", FontSize = 7, Focusable = false };
            up.Click += (s, e) => Step(1);
            down.Click += (s, e) => Step(-1);
            box.LostKeyboardFocus += (s, e) => Commit();
            box.PreviewKeyDown += Box_PreviewKeyDown;
            // A context menu set to null keeps the text box's own Cut/Copy/Paste menu away, so a
            // right-click opens the menu of the control or of the element around it.
            box.ContextMenu = null;
            // Focus given to the box as a whole goes on to its text.
            IsTabStop = false;
            GotKeyboardFocus += (s, e) => { if (e.NewFocus == this) box.Focus(); };
            var buttons = new UniformGrid { Rows = 2, Width = 16 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(box);
            Content = panel;
        }

        public T? Value
        {
            get => (T?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public T? DefaultValue
        {
            get => (T?)GetValue(DefaultValueProperty);
            set => SetValue(DefaultValueProperty, value);
        }

        public T? Minimum
        {
            get => (T?)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public T? Maximum
        {
            get => (T?)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>The box's text; setting it takes it as the value at once.</summary>
        public string Text
        {
            get => box.Text;
            set
            {
                box.Text = value;
                Commit();
            }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        /// <summary>
        /// Here the step is fixed per type, 1 for both numeric controls; Xceed's IntegerUpDown and
        /// DoubleUpDown take it from a settable Increment property, whose default is also 1.
        /// </summary>
        protected abstract T DefaultIncrement { get; }
        protected abstract T Add(T value, T step, int sign);
        protected abstract bool TryParse(string text, out T value);
        protected abstract string Format(T value);

        void Step(int sign)
        {
            Commit();
            Value = Add(Value ?? DefaultValue ?? default, DefaultIncrement, sign);
            box.CaretIndex = box.Text.Length;
        }

        // An unreadable text puts the current value back in the box.
        void Commit()
        {
            if (string.IsNullOrWhiteSpace(box.Text))
            {
                Value = DefaultValue;
            }
            else if (TryParse(box.Text.Trim(), out T typed))
            {
                Value = typed;
            }
            ShowValue();
        }

        void ShowValue() => box.Text = Value is T v ? Format(v) : "";

        void Box_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) { Commit(); e.Handled = true; }
            else if (e.Key == Key.Up) { Step(1); e.Handled = true; }
            else if (e.Key == Key.Down) { Step(-1); e.Handled = true; }
        }

        static object? CoerceValue(DependencyObject d, object? baseValue)
        {
            var u = (UpDownBase<T>)d;
            if (baseValue is not T v) return baseValue;
            if (u.Minimum is T min && v.CompareTo(min) < 0) return min;
            if (u.Maximum is T max && v.CompareTo(max) > 0) return max;
            return v;
        }

        static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => d.CoerceValue(ValueProperty);

        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var u = (UpDownBase<T>)d;
            u.ShowValue();
            u.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }

    public class IntegerUpDown : UpDownBase<int>
    {
        protected override int DefaultIncrement => 1;
        protected override int Add(int value, int step, int sign) => value + sign * step;
        protected override bool TryParse(string text, out int value) => int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value);
        protected override string Format(int value) => value.ToString(CultureInfo.CurrentCulture);
    }

    public class DoubleUpDown : UpDownBase<double>
    {
        protected override double DefaultIncrement => 1;
        protected override double Add(double value, double step, int sign) => value + sign * step;
        protected override bool TryParse(string text, out double value) => double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        protected override string Format(double value) => value.ToString(CultureInfo.CurrentCulture);
    }

    /// <summary>Times are typed and shown as [d.]hh:mm:ss[.fff]; the buttons step by one second.</summary>
    public class TimeSpanUpDown : UpDownBase<TimeSpan>
    {
        /// <summary>
        /// Each press moves the whole time by this one second, while Xceed's TimeSpanUpDown steps
        /// the hours, minutes or seconds part that the caret sits in.
        /// </summary>
        protected override TimeSpan DefaultIncrement => TimeSpan.FromSeconds(1);
        protected override TimeSpan Add(TimeSpan value, TimeSpan step, int sign) => sign > 0 ? value + step : value - step;
        protected override bool TryParse(string text, out TimeSpan value) => TimeSpan.TryParse(text, CultureInfo.CurrentCulture, out value);
        protected override string Format(TimeSpan value) => value.ToString("c", CultureInfo.CurrentCulture);
    }
}
