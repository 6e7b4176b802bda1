// Stand-in for Silverlight for Windows Phone: the controls the app's XAML names, navigation event
// arguments, value converters, brushes, the designer flag and the XAML content property attribute.
// Only what the app's code and XAML use; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;

namespace System.Windows.Markup
{
    /// <summary>
    /// Names the property that an element's XAML children fill.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }

    public class Page : UserControl
    {
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public IList<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Starts as null; a Silverlight TextBlock's Text starts as an empty string.
        /// </summary>
        public string Text { get; set; }
    }

    public class TextBox : Control
    {
        /// <summary>
        /// Starts as null, where a Silverlight TextBox's Text starts as an empty string.
        /// </summary>
        public string Text { get; set; }
    }

    public class Button : ContentControl
    {
    }

    public class CheckBox : ContentControl
    {
        /// <summary>
        /// Starts as null, the indeterminate state; a Silverlight CheckBox starts unchecked, as
        /// false.
        /// </summary>
        public bool? IsChecked { get; set; }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public IList Items { get; } = new List<object>();
    }

    public class ListBox : ItemsControl
    {
        /// <summary>
        /// Starts at 0 and is not kept in step with Items; a Silverlight ListBox with nothing
        /// selected reports -1.
        /// </summary>
        public int SelectedIndex { get; set; }
    }

    public class ListBoxItem : ContentControl
    {
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }

        public Exception Exception { get; private set; }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Green
        {
            get { return Color.FromArgb(0xFF, 0x00, 0x80, 0x00); }
        }

        public static Color Gray
        {
            get { return Color.FromArgb(0xFF, 0x80, 0x80, 0x80); }
        }
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}

namespace System.ComponentModel
{
    public static class DesignerProperties
    {
        /// <summary>
        /// The app never runs in a designer here.
        /// </summary>
        public static bool IsInDesignTool
        {
            get { return false; }
        }
    }
}
