/*
 * Builds WinForms controls from ControlSettingInfo descriptions. Each Add method creates a control
 * named and labelled from the description and subscribes the description's EventMethod. When
 * EcorderRestartNeeded is set and an event exists, it also subscribes a restart handler passed in
 * by the caller. MyComboBox records every handler it subscribes so that ClearEvent can detach them
 * all at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace cylaRia.Device.Pods.PodControlsNS.UICode
{
    /// <summary>
    /// Describes one control: DefaultIndex applies to drop-downs, DefaultValue to check boxes, and
    /// ControlEnabled to buttons and check boxes.
    /// </summary>
    public class ControlSettingInfo
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public int DefaultIndex { get; set; }
        public string[] MenuItems { get; set; }
        public EventMethod Event { get; set; }
        public short LowerLimit { get; set; }
        public short UpperLimit { get; set; }
        public float DefaultValue { get; set; }
        public bool ControlEnabled { get; set; }
        public bool EcorderRestartNeeded { get; set; }

        /// <summary>
        /// Base constructor that the other constructors chain to. Name is derived from the label
        /// (for example, "Gain" gives "GainControl"), and DefaultIndex -1 means no initial
        /// selection.
        /// </summary>
        public ControlSettingInfo(string lable)
        {
            DefaultIndex = -1;
            MenuItems = null;
            Name = lable + "Control";
            Label = lable;
            ControlEnabled = true;
            EcorderRestartNeeded = false;
        }

        /// <summary>
        /// Chains through the event constructor and then replaces the derived Name with the given
        /// one.
        /// </summary>
        public ControlSettingInfo(string lable, string name, EventMethod eventC, bool ecorderRestartNeeded) : this(lable, eventC,ecorderRestartNeeded)
        {
            Name = name;
        }

        public ControlSettingInfo(string lable, EventMethod eventC, bool ecorderRestartNeeded = false)
            : this(lable)
        {
            Event = eventC;
            EcorderRestartNeeded = ecorderRestartNeeded;
        }

        public void AddMenuItems(int[] numArray)
        {
            // A null or empty array leaves any earlier MenuItems unchanged.
            if ((numArray == null) || (numArray.Length < 1))
                return;
            MenuItems = new string[numArray.Length];
            for (int i = 0; i < numArray.Length; i++)
            {
                // Numbers become their text form, so the menu shows the values themselves.
                MenuItems[i] = numArray[i].ToString();
            }
        }

        public void AddMenuItems(string[] numArray)
        {
            if ((numArray == null) || (numArray.Length < 1))
                return;
            MenuItems = new string[numArray.Length];
            for (int i = 0; i < numArray.Length; i++)
            {
                MenuItems[i] = numArray[i];
            }
        }
    }

    public class MyComboBox : ComboBox
    {
        /// <summary>
        /// Every subscription is recorded, including duplicates, so that ClearEvent can undo each
        /// one.
        /// </summary>
        readonly List<EventHandler> _mCurrentEvent = new List<EventHandler>();

        /// <summary>
        /// The restart handler is remembered by AddEcorderEvent so that AddEcorder can subscribe it
        /// again later.
        /// </summary>
        private EventHandler _mEcorderEvent;

        public void AddEvent(EventMethod myEvent, bool addEcorderNow = false)
        {
            // Wraps the EventMethod's Invoke as an EventHandler. The same wrapper is both stored
            // and subscribed, so it can be removed later.
            EventHandler method = myEvent.Invoke;
            _mCurrentEvent.Add(method);
            this.SelectedIndexChanged += method;
            if (addEcorderNow)
            {
                AddEcorder();
            }
        }

        public void AddEcorderEvent(EventHandler ecorder)
        {
            _mCurrentEvent.Add(_mEcorderEvent = ecorder);
            SelectedIndexChanged += ecorder; 
        }

        /// <summary>
        /// Does nothing until AddEcorderEvent has stored a handler. Each call subscribes that
        /// handler once more, so it fires once per subscription.
        /// </summary>
        public void AddEcorder()
        {
            if (_mEcorderEvent != null)
            {
                _mCurrentEvent.Add(_mEcorderEvent );
                SelectedIndexChanged += _mEcorderEvent;
            }
        }
        public void ClearEvent()
        {
            // Removing a handler once per recorded entry matches the number of times it was added.
            foreach (EventHandler eventHandler in _mCurrentEvent)
            {
                SelectedIndexChanged -= eventHandler;
            }
            _mCurrentEvent.Clear();
        }
    }

    public class PodUiControls
    {
        public static Control AddDropDown(ControlSettingInfo conInfo, EventHandler restartEcorderEvent)
        {
            MyComboBox dropdown = new MyComboBox
            {
                FlatStyle = FlatStyle.System,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Name = conInfo.Name
            };

            if (conInfo.Event != null)
            {
               dropdown.AddEvent(conInfo.Event);
            }
            dropdown.Items.Clear();
            // Returns null when there are no menu items, even though the control's handler was
            // already attached to the combo box that is discarded.
            if (conInfo.MenuItems == null) return null;
            foreach (string s in conInfo.MenuItems)
            {
                dropdown.Items.Add(s);
            }
            // An out-of-range DefaultIndex, such as the default -1, leaves nothing selected.
            if (conInfo.DefaultIndex >= 0 && conInfo.DefaultIndex < dropdown.Items.Count)
            {
                // The control's own handler is attached before this point, so setting the default
                // selection fires it.
                dropdown.SelectedIndex = conInfo.DefaultIndex;
            }
            // The restart handler is attached after the default selection, so setting the default
            // does not trigger a restart. It is added only when the control has its own event.
            if ((conInfo.Event != null) && conInfo.EcorderRestartNeeded)
            {
                dropdown.AddEcorderEvent(restartEcorderEvent);
            }
            return (dropdown);
        }
        public static Control AddButton(ControlSettingInfo conInfo, EventHandler restartEcorderEvent)
        {
            Button button = new Button
            {
                Name = conInfo.Name,
                Text = conInfo.Label,
                Enabled = conInfo.ControlEnabled
            };
            if (conInfo.Event != null)
            {
                button.Click += conInfo.Event.Invoke;
                // Click runs the control's handler first and then the restart handler, in
                // subscription order; restartEcorderEvent must be non-null here.
                if (conInfo.EcorderRestartNeeded)
                    button.Click += restartEcorderEvent.Invoke;
            }
            return (button);
        }
        public static Control AddLabel(ControlSettingInfo conInfo)
        {
            Label label = new Label
            {
                Name = conInfo.Name,
                Text = conInfo.Label
            };
            return (label);
        }
        public static Control AddCheckBox(ControlSettingInfo conInfo, EventHandler restartEcorderEvent)
        {
            CheckBox checkBox = new CheckBox
            {
                Name = conInfo.Name,
                Text = conInfo.Label,
                Enabled = conInfo.ControlEnabled
            };
            if (conInfo.Event != null)
            {
                checkBox.CheckedChanged += conInfo.Event.Invoke;
            }
            // The handler is already subscribed, so a non-zero DefaultValue fires it here through
            // CheckedChanged; a zero value leaves Checked false and fires nothing.
            checkBox.Checked = (conInfo.DefaultValue != 0) ? true : false;
            // events only register now
            if (conInfo.Event != null)
            {
                // Called directly with null EventArgs so the handler always sees the initial
                // state; with a non-zero DefaultValue the handler therefore runs twice.
                conInfo.Event.Invoke(checkBox, null);
                if ((conInfo.Event != null) && (conInfo.EcorderRestartNeeded))
                {
                    // Attached after the initial calls so that setting up the default state does
                    // not restart anything.
                    checkBox.CheckedChanged += restartEcorderEvent.Invoke;
                }
            }
            return (checkBox);
        }

        public static Control AddTextField(ControlSettingInfo conInfo, System.EventHandler restartEcorderEvent)
        {
            // The restart handler is not passed on; the text field is built from the description
            // alone.
            return new TextFieldControl(conInfo);
        }
    }
}
