/*
 * Provides a debug form that builds a message from enum selections, sends it through the engine
 * factory and appends the reply to a log box. It also lists software objects and loaded classes,
 * shows engine memory and load in the status strip, and finds I2C front ends and their channels.
 * The constructor fills the message combo boxes with enum names, and the send and preset handlers
 * map between combo positions and enum values by position, so the two orders must stay aligned. A
 * timer runs only between Shown and FormClosing. On the I2C tab, Find must fill the device list
 * before Find Channel can act.
 */
using System;
using System.Windows.Forms;
using cylaRia.Factory;
using cylaRia.Device.FrontEnds.I2C;
using cylaRia.Device.FrontEnds;
using cylaRia.USB;
using cylaRia.Services;
using System.Text;
using cylaRia.Device;

namespace cylaRia.Windows
{
    public partial class DebugWindow : Form
    {
        /// <summary>
        /// The member order must match the rows of _typeDefaults, because SendBtton_Click casts the
        /// ArgumentComboBox1 index straight to this enum.
        /// </summary>
        enum DataTypeE
        {
            NoneE,
            Int16E,
            Int32E,
            LongE
        }
        /// <summary>
        /// Each row pairs the label shown in both argument combo boxes with its DataTypeE. Rows are
        /// in enum order, so a row index equals the enum's position.
        /// </summary>
        private readonly object[,] _typeDefaults = new object[,]{
            {"None",DataTypeE.NoneE},
            {"Int16",DataTypeE.Int16E},
            {"Int32",DataTypeE.Int32E},
            {"Long",DataTypeE.LongE}
            };

        class Tools<T>
        {
            /// <summary>
            /// Returns the value's position in Enum.GetValues. This equals its combo box position
            /// because the constructor fills the boxes from Enum.GetNames, which lists names in the
            /// same order. A value that is not found gives -1, which clears the combo selection.
            /// </summary>
            public static int GetIndexOfEnumValue(T value)
            {
                Type type = typeof(T);

                if (!type.IsEnum)
                    throw new ArgumentException("'enum' must be of an enum type.");

                var values = Enum.GetValues(typeof(T));

                return Array.IndexOf(values, value);
            }
        }

        /// <summary>
        /// Each row is a preset. Column 0 is the object class, 1 the action, 2 the sender id, 3 and
        /// 4 the argument data types, and 5 and 6 the argument values. DefaultComboBox lists the
        /// rows by their action name.
        /// </summary>
        private readonly object[,] _listDefaults = new object[,]{ 
            {
                ObjectClassId.CInSampler, 
                ActionType.SGetOneSample, 
                MessageIdentifierType.KGeneralSenderId, 
                DataTypeE.Int32E, 
                DataTypeE.NoneE, 
                1, 
                0}, 
            {
                ObjectClassId.CInSampler, 
                ActionType.SGetOneSample, 
                MessageIdentifierType.KGeneralSenderId, 
                DataTypeE.Int32E, 
                DataTypeE.NoneE, 
                1, 
                0}};

        public DebugWindow()
        {
            // This must run first, since the combo boxes cleared below are created here.
            InitializeComponent();

            ObjectClassComboBox.Items.Clear();
            SenderMessageComboBox.Items.Clear();
            ActionMessageTypeComboBox.Items.Clear();
            ArgumentComboBox1.Items.Clear();
            ArgumentComboBox2.Items.Clear();

            var names = Enum.GetNames(typeof(ObjectClassId));
            foreach (var ob in names)
            {
                ObjectClassComboBox.Items.Add(ob);
            }
            names = Enum.GetNames(typeof(MessageIdentifierType));
            foreach (var ob in names)
            {
                SenderMessageComboBox.Items.Add(ob);
            }
            names = Enum.GetNames(typeof(ActionType));
            foreach (var ob in names)
            {
                ActionMessageTypeComboBox.Items.Add(ob);
            }
            // SetupMenu clears ArgumentComboBox1 itself, but it adds to ArgumentComboBox2 without
            // clearing it. It relies on the clear above to avoid duplicate entries.
            SetupMenu();

            //Just to start
            tabControl1.SelectedIndex = 4;
        }

        private void SendBtton_Click(object sender, EventArgs e)
        {
            int ObjectIndex = ObjectClassComboBox.SelectedIndex;
            int MessageIndex = SenderMessageComboBox.SelectedIndex;
            int ActionIndex = ActionMessageTypeComboBox.SelectedIndex;
            int Argument1Index = ArgumentComboBox1.SelectedIndex;
            // All four selections are required. The second argument box and the other input text
            // boxes are not read.
            if (ObjectIndex < 0 || MessageIndex < 0 || ActionIndex < 0 || Argument1Index < 0)
            {
                return;
            }
            // Maps each combo position back to its enum value through the same ordering used to
            // fill the boxes.
            MessageIdentifierType senderId = (MessageIdentifierType)Enum.GetValues(typeof(MessageIdentifierType)).GetValue(MessageIndex);
            ObjectClassId objectClassId = (ObjectClassId)Enum.GetValues(typeof(ObjectClassId)).GetValue(ObjectIndex);
            ActionType action = (ActionType)Enum.GetValues(typeof(ActionType)).GetValue(ActionIndex);

            DataPairs data = null;
            // Only Int32 builds argument data. Every other type leaves data null.
            switch ((DataTypeE)Argument1Index)
            {
                case DataTypeE.Int32E:
                    int inputData = 0;
                    bool success = Int32.TryParse(Input1TextBox1.Text, out inputData);
                    if (!success)
                        return;
                    data = new DataPairs(inputData);
                    break;
            }
            // If the class has no target instance, a note goes to the log and nothing is sent.
            ObjectInstanceId instanceId = ECorderEngineServices.EngineFactory().ConvertObjectClass2TargetId(objectClassId);
            if (instanceId == ObjectInstanceId.KNoObject)
            {
                richTextBox1.Text += ("\nNo Object\n");
                return;
            }
            MessageDataBlock dataBlock = MessageArchive.Instance.CreateMessageBlock(objectClassId, action, data);
            if (dataBlock == null)
                return;
            MessageH messageH = new MessageH(instanceId, dataBlock, senderId);
            if (messageH == null)
                return;
            // The reply is appended to the log only when it is non-null.
            MessageDataBlock retVal = ECorderEngineServices.EngineFactory().SendAndProcessMessage(messageH);

            if (retVal != null)
                richTextBox1.Text += (retVal.GetStringOfData());
        }

        private void ClearButton_Click(object sender, EventArgs e)
        {
            // Only the ten argument text boxes are emptied; combo selections stay as they were.
            Input1TextBox1.Text = "";
            Input1TextBox2.Text = "";
            Input1TextBox3.Text = "";
            Input1TextBox4.Text = "";
            Input1TextBox5.Text = "";
            Input2TextBox1.Text = "";
            Input2TextBox2.Text = "";
            Input2TextBox3.Text = "";
            Input2TextBox4.Text = "";
            Input2TextBox5.Text = "";
        }

        private void SetupMenu()
        {
            DefaultComboBox.Items.Clear();
            int length = _listDefaults.GetLength(0);
            for (int index = 0; index < length; index++)
            {
                // Column 1 holds the ActionType, so each entry shows the action's name. The two
                // present rows are identical, so the same name appears twice.
                DefaultComboBox.Items.Add(_listDefaults[index, 1].ToString());
            }

            ArgumentComboBox1.Items.Clear();
            length = _typeDefaults.GetLength(0);
            for (int index = 0; index < length; index++)
            {
                ArgumentComboBox1.Items.Add(_typeDefaults[index, 0].ToString());
                ArgumentComboBox2.Items.Add(_typeDefaults[index, 0].ToString());
            }
        }

        private void DefaultComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int num = DefaultComboBox.SelectedIndex;
            int numOfItems = _listDefaults.GetLength(1);
            if (num < 0 || num >= numOfItems)
                return;

            // Columns 0, 2 and 1 go to the object, sender and action boxes. For row 0, Int32E is
            // at position 2 in DataTypeE, so ArgumentComboBox1 shows "Int32", Input1TextBox1 gets
            // "1" and Input2TextBox1 gets "0".
            ObjectClassComboBox.SelectedIndex = Tools<ObjectClassId>.GetIndexOfEnumValue((ObjectClassId)_listDefaults[num, 0]);
            SenderMessageComboBox.SelectedIndex = Tools<MessageIdentifierType>.GetIndexOfEnumValue((MessageIdentifierType)_listDefaults[num, 2]);
            ActionMessageTypeComboBox.SelectedIndex = Tools<ActionType>.GetIndexOfEnumValue((ActionType)_listDefaults[num, 1]);
            ArgumentComboBox1.SelectedIndex = Tools<DataTypeE>.GetIndexOfEnumValue((DataTypeE)_listDefaults[num, 3]);
            ArgumentComboBox2.SelectedIndex = Tools<DataTypeE>.GetIndexOfEnumValue((DataTypeE)_listDefaults[num, 4]);
            Input1TextBox1.Text = _listDefaults[num, 5].ToString();
            Input2TextBox1.Text = _listDefaults[num, 6].ToString();
        }

        private void tabPage2_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Takes the low byte four times and inserts each one at the front, so the most significant
        /// byte comes first. For example, 0x01020304 yields chars with codes 1, 2, 3, 4 in that
        /// order.
        /// </summary>
        private string ConverInt2String(uint num)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                char c = (char)(num & 0xFF);
                sb.Insert(0, c);
                num = (num >> 8);
            }
            return sb.ToString();
        }

        private string GetAllLoadedClasses()
        {
            StringBuilder sb = new StringBuilder();
            // Asks the object services class for its class list. The reply's first raw element is
            // then cast to an EcorderClassinfo array.
            var result = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.CObjectServices,
                ActionType.SGetClasses,
                new DataPairs(1414361959L, MessageIdentifierType.KListOfClasses));
            var data = result.GetDataPairs().GetRawData(DataPairs.ElementE.OneE);
            EcorderClassinfo[] classes = (EcorderClassinfo[])data;
            // A null or empty array leaves the result as an empty string.
            if (classes != null && classes.Length > 0)
            {
                foreach (var next in classes)
                {
                    sb.AppendLine(string.Format("Name: {0}, Count {1}, Version {2}", ConverInt2String(next.Name), next.Instances, next.Version));
                }
            }
            return sb.ToString();
        }

        private void Object_Reloadbutton_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // Combines the engine's service object listing with the class list read from the
            // engine through GetAllLoadedClasses.
            sb.AppendLine("Software View");
            sb.AppendLine(ECorderEngineServices.EngineFactory().ServiceObjectCollectionInfo());
            sb.AppendLine("Ecorder View");
            sb.AppendLine(GetAllLoadedClasses());
            Object_TextBox.Text = sb.ToString();
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The object listing is reloaded each time the Object Info tab is selected. The
            // constructor selects index 4, so it does not trigger a reload.
            if (tabControl1.SelectedTab == ObjectInfoPage)
            {
                Object_Reloadbutton_Click(sender,e);
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            var health = ECorderEngineServices.EngineFactory().ECorderHealth;
            // Integer division by 1000, so 52340 shows as "52KB".
            MemorytoolStripStatusLabel.Text = (health.FreeMemory / 1000).ToString() + "KB";
            if (CPUtoolStripProgressBar.ProgressBar != null)
            {
                // Integer division, so 735 gives 73. The result must stay within the bar's range,
                // which is 0 to 100 by default.
                CPUtoolStripProgressBar.ProgressBar.Value = health.HowBusy / 10;
            }

        }

        private void DebugWindow_Shown(object sender, EventArgs e)
        {
            // The timer starts only once the form is visible, so ticks never reach controls of an
            // unshown form.
            timer1.Enabled = true;
        }

        private void DebugWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopping the timer here ends the engine health polling when the window closes.
            timer1.Enabled = false;
        }

        private void Close_Button_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void DeselectButton_Click(object sender, EventArgs e)
        {
            // The locator is created on the first search and reused for later searches and by
            // IC2_Find_Button_Click.
            if (_mI2CFrontEnd == null)
            {
                _mI2CFrontEnd = new I2CFrontEndLocator(ECorderEngineServices.EngineFactory());
            }
            _frontEndList = _mI2CFrontEnd.FindAttachedDevices();
            IC2_List_comboBox.Items.Clear();
            if (_frontEndList == null)
                return;
            if (_frontEndList != null)
            {
                // Combo positions match list positions, which IC2_Find_Button_Click relies on to
                // pick the device.
                foreach(var next in _frontEndList)
                {
                    IC2_List_comboBox.Items.Add(next.FrontEndName);
                }
                if( _frontEndList.Count>0)
                    IC2_List_comboBox.SelectedIndex = 0;
            }

        }

        private void IC2_Find_Button_Click(object sender, EventArgs e)
        {
            int DeviceIndex = IC2_List_comboBox.SelectedIndex;
            IC2_Channel_TextBox.Text = "";
            // An index of 0 or more exists only after DeselectButton_Click has filled the combo
            // box, which also sets the locator and the device list.
            if (DeviceIndex < 0)
                return;
            // The found channel is shown through its ToString form. The box was emptied above, so
            // a missing selection leaves it blank.
            var channel = _mI2CFrontEnd.FindChannelAttached(_frontEndList[DeviceIndex]);
            IC2_Channel_TextBox.Text = channel.ToString();
        }

    }
}
