// Stand-in for Telerik's RadControls for Windows Phone and for BindableApplicationBar: the frame, the
// data-bound list, the auto-complete box, the pivot blocker, the input localization manager, the tap
// effect manager and the bindable app bar, with the members the app uses and no rendering. A list's tap
// and check and an app-bar button's tap are made from outside with Tap and Check, which raise the events
// the phone raises for a finger.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Phone.Controls;

namespace Telerik.Windows.Controls
{
    public class RadPhoneApplicationFrame : PhoneApplicationFrame
    {
    }

    /// <summary>
    /// The tap effect is the phone's rendering; the stand-in only keeps the allowed types.
    /// </summary>
    public static class InteractionEffectManager
    {
        public static IList<Type> AllowedTypes { get; } = new List<Type>();

        public static void SetIsInteractionEnabled(DependencyObject element, bool value)
        {
        }
    }

    public class RadDataBoundListBoxItem : ContentControl
    {
    }

    public class ListBoxItemTapEventArgs : EventArgs
    {
        public ListBoxItemTapEventArgs(RadDataBoundListBoxItem item)
        {
            Item = item;
        }

        public RadDataBoundListBoxItem Item { get; private set; }
    }

    public class ItemCheckedStateChangedEventArgs : EventArgs
    {
        public ItemCheckedStateChangedEventArgs(object item, bool isChecked)
        {
            Item = item;
            IsChecked = isChecked;
        }

        public object Item { get; private set; }

        public bool IsChecked { get; private set; }
    }

    public class IsCheckModeActiveChangedEventArgs : EventArgs
    {
    }

    public class RadDataBoundListBox : Control
    {
        private bool isCheckModeActive;

        public IEnumerable ItemsSource { get; set; }

        public IList CheckedItems { get; } = new ObservableCollection<object>();

        public bool IsCheckModeActive
        {
            get { return isCheckModeActive; }
            set
            {
                if (value == isCheckModeActive)
                    return;
                isCheckModeActive = value;
                if (IsCheckModeActiveChanged != null)
                    IsCheckModeActiveChanged(this, new IsCheckModeActiveChangedEventArgs());
            }
        }

        public event EventHandler<ListBoxItemTapEventArgs> ItemTap;

        public event EventHandler<ItemCheckedStateChangedEventArgs> ItemCheckedStateChanged;

        public event EventHandler<IsCheckModeActiveChangedEventArgs> IsCheckModeActiveChanged;

        /// <summary>
        /// A finger's tap on the item shown for dataItem.
        /// </summary>
        public void Tap(object dataItem)
        {
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                if (ItemTap != null)
                    ItemTap(this, new ListBoxItemTapEventArgs(new RadDataBoundListBoxItem { DataContext = dataItem, Content = dataItem }));
            });
        }

        /// <summary>
        /// A finger's tap on the check box of the item shown for dataItem.
        /// </summary>
        public void Check(object dataItem, bool isChecked)
        {
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                if (isChecked)
                    CheckedItems.Add(dataItem);
                else
                    CheckedItems.Remove(dataItem);
                if (ItemCheckedStateChanged != null)
                    ItemCheckedStateChanged(this, new ItemCheckedStateChangedEventArgs(dataItem, isChecked));
            });
        }
    }

    public class RadAutoCompleteBox : Control
    {
        public IEnumerable SuggestionsSource { get; set; }

        public string Text { get; set; }
    }

    /// <summary>
    /// Blocks a pivot's swipe while started; the swipe is the phone's rendering, so the stand-in only
    /// holds the pivot it blocks.
    /// </summary>
    public class PivotBlocker
    {
        private Pivot pivot;

        public void Start(Pivot pivot)
        {
            this.pivot = pivot;
        }

        public void End()
        {
            pivot = null;
        }
    }

    /// <summary>
    /// Where Telerik's input controls read their texts.
    /// </summary>
    public class InputLocalizationManager
    {
        public static InputLocalizationManager Instance { get; } = new InputLocalizationManager();

        public ResourceManager ResourceManager { get; set; }
    }
}

namespace BindableApplicationBar
{
    [ContentProperty("Buttons")]
    public class BindableApplicationBar : DependencyObject
    {
        public IList<BindableApplicationBarButton> Buttons { get; } = new List<BindableApplicationBarButton>();
    }

    public class BindableApplicationBarButton : DependencyObject
    {
        public string Text { get; set; }

        public event EventHandler Click;

        /// <summary>
        /// A finger's tap on the button.
        /// </summary>
        public void Tap()
        {
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                if (Click != null)
                    Click(this, EventArgs.Empty);
            });
        }
    }
}
