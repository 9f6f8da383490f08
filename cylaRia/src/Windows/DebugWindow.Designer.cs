using System.Windows.Forms;
using System.Collections.Generic;
using cylaRia.Device.FrontEnds;
using cylaRia.Device.FrontEnds.I2C;
using cylaRia.USB;

namespace cylaRia.Windows
{
    partial class DebugWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.Input1TextBox1 = new System.Windows.Forms.TextBox();
            this.Input2TextBox1 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ArgumentComboBox1 = new System.Windows.Forms.ComboBox();
            this.ObjectClassComboBox = new System.Windows.Forms.ComboBox();
            this.SenderMessageComboBox = new System.Windows.Forms.ComboBox();
            this.ActionMessageTypeComboBox = new System.Windows.Forms.ComboBox();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.SendBtton = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.Input2TextBox2 = new System.Windows.Forms.TextBox();
            this.Input1TextBox2 = new System.Windows.Forms.TextBox();
            this.Input2TextBox3 = new System.Windows.Forms.TextBox();
            this.Input1TextBox3 = new System.Windows.Forms.TextBox();
            this.Input2TextBox4 = new System.Windows.Forms.TextBox();
            this.Input1TextBox4 = new System.Windows.Forms.TextBox();
            this.Input2TextBox5 = new System.Windows.Forms.TextBox();
            this.Input1TextBox5 = new System.Windows.Forms.TextBox();
            this.ClearButton = new System.Windows.Forms.Button();
            this.DefaultComboBox = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.ArgumentComboBox2 = new System.Windows.Forms.ComboBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.SystemInfoPage = new System.Windows.Forms.TabPage();
            this.MessagePage = new System.Windows.Forms.TabPage();
            this.LogPage = new System.Windows.Forms.TabPage();
            this.ObjectInfoPage = new System.Windows.Forms.TabPage();
            this.Object_Reloadbutton = new System.Windows.Forms.Button();
            this.Object_TextBox = new System.Windows.Forms.RichTextBox();
            this.I2C_Tab = new System.Windows.Forms.TabPage();
            this.IC2_Find_Button = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.IC2_Channel_TextBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.IC2_List_comboBox = new System.Windows.Forms.ComboBox();
            this.DeselectButton = new System.Windows.Forms.Button();
            this.Close_Button = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.MemorytoolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.CPUtoolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tabControl1.SuspendLayout();
            this.MessagePage.SuspendLayout();
            this.ObjectInfoPage.SuspendLayout();
            this.I2C_Tab.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(61, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "ObjectClassID:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "MessageIdentifierType:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(24, 89);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(107, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "ActionType:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(431, 85);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Argument 1:";
            // 
            // Input1TextBox1
            // 
            this.Input1TextBox1.Location = new System.Drawing.Point(434, 101);
            this.Input1TextBox1.Name = "Input1TextBox1";
            this.Input1TextBox1.Size = new System.Drawing.Size(100, 20);
            this.Input1TextBox1.TabIndex = 6;
            // 
            // Input2TextBox1
            // 
            this.Input2TextBox1.Location = new System.Drawing.Point(580, 101);
            this.Input2TextBox1.Name = "Input2TextBox1";
            this.Input2TextBox1.Size = new System.Drawing.Size(100, 20);
            this.Input2TextBox1.TabIndex = 8;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(577, 85);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(64, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Argument 2:";
            // 
            // ArgumentComboBox1
            // 
            this.ArgumentComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ArgumentComboBox1.FormattingEnabled = true;
            this.ArgumentComboBox1.Location = new System.Drawing.Point(435, 58);
            this.ArgumentComboBox1.Name = "ArgumentComboBox1";
            this.ArgumentComboBox1.Size = new System.Drawing.Size(99, 21);
            this.ArgumentComboBox1.TabIndex = 10;
            // 
            // ObjectClassComboBox
            // 
            this.ObjectClassComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ObjectClassComboBox.FormattingEnabled = true;
            this.ObjectClassComboBox.Location = new System.Drawing.Point(136, 23);
            this.ObjectClassComboBox.Name = "ObjectClassComboBox";
            this.ObjectClassComboBox.Size = new System.Drawing.Size(121, 21);
            this.ObjectClassComboBox.TabIndex = 12;
            // 
            // SenderMessageComboBox
            // 
            this.SenderMessageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SenderMessageComboBox.FormattingEnabled = true;
            this.SenderMessageComboBox.Location = new System.Drawing.Point(136, 55);
            this.SenderMessageComboBox.Name = "SenderMessageComboBox";
            this.SenderMessageComboBox.Size = new System.Drawing.Size(121, 21);
            this.SenderMessageComboBox.TabIndex = 13;
            // 
            // ActionMessageTypeComboBox
            // 
            this.ActionMessageTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ActionMessageTypeComboBox.FormattingEnabled = true;
            this.ActionMessageTypeComboBox.Location = new System.Drawing.Point(136, 86);
            this.ActionMessageTypeComboBox.Name = "ActionMessageTypeComboBox";
            this.ActionMessageTypeComboBox.Size = new System.Drawing.Size(121, 21);
            this.ActionMessageTypeComboBox.TabIndex = 14;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(22, 253);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(694, 179);
            this.richTextBox1.TabIndex = 15;
            this.richTextBox1.Text = "";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(19, 237);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(28, 13);
            this.label6.TabIndex = 16;
            this.label6.Text = "Log:";
            // 
            // SendBtton
            // 
            this.SendBtton.Location = new System.Drawing.Point(81, 130);
            this.SendBtton.Name = "SendBtton";
            this.SendBtton.Size = new System.Drawing.Size(75, 23);
            this.SendBtton.TabIndex = 17;
            this.SendBtton.Text = "Send";
            this.SendBtton.UseVisualStyleBackColor = true;
            this.SendBtton.Click += new System.EventHandler(this.SendBtton_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(373, 61);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(56, 13);
            this.label7.TabIndex = 18;
            this.label7.Text = "Data type:";
            // 
            // Input2TextBox2
            // 
            this.Input2TextBox2.Location = new System.Drawing.Point(580, 130);
            this.Input2TextBox2.Name = "Input2TextBox2";
            this.Input2TextBox2.Size = new System.Drawing.Size(100, 20);
            this.Input2TextBox2.TabIndex = 20;
            // 
            // Input1TextBox2
            // 
            this.Input1TextBox2.Location = new System.Drawing.Point(434, 130);
            this.Input1TextBox2.Name = "Input1TextBox2";
            this.Input1TextBox2.Size = new System.Drawing.Size(100, 20);
            this.Input1TextBox2.TabIndex = 19;
            // 
            // Input2TextBox3
            // 
            this.Input2TextBox3.Location = new System.Drawing.Point(580, 157);
            this.Input2TextBox3.Name = "Input2TextBox3";
            this.Input2TextBox3.Size = new System.Drawing.Size(100, 20);
            this.Input2TextBox3.TabIndex = 22;
            // 
            // Input1TextBox3
            // 
            this.Input1TextBox3.Location = new System.Drawing.Point(434, 157);
            this.Input1TextBox3.Name = "Input1TextBox3";
            this.Input1TextBox3.Size = new System.Drawing.Size(100, 20);
            this.Input1TextBox3.TabIndex = 21;
            // 
            // Input2TextBox4
            // 
            this.Input2TextBox4.Location = new System.Drawing.Point(580, 183);
            this.Input2TextBox4.Name = "Input2TextBox4";
            this.Input2TextBox4.Size = new System.Drawing.Size(100, 20);
            this.Input2TextBox4.TabIndex = 24;
            // 
            // Input1TextBox4
            // 
            this.Input1TextBox4.Location = new System.Drawing.Point(434, 183);
            this.Input1TextBox4.Name = "Input1TextBox4";
            this.Input1TextBox4.Size = new System.Drawing.Size(100, 20);
            this.Input1TextBox4.TabIndex = 23;
            // 
            // Input2TextBox5
            // 
            this.Input2TextBox5.Location = new System.Drawing.Point(580, 209);
            this.Input2TextBox5.Name = "Input2TextBox5";
            this.Input2TextBox5.Size = new System.Drawing.Size(100, 20);
            this.Input2TextBox5.TabIndex = 26;
            // 
            // Input1TextBox5
            // 
            this.Input1TextBox5.Location = new System.Drawing.Point(434, 209);
            this.Input1TextBox5.Name = "Input1TextBox5";
            this.Input1TextBox5.Size = new System.Drawing.Size(100, 20);
            this.Input1TextBox5.TabIndex = 25;
            // 
            // ClearButton
            // 
            this.ClearButton.Location = new System.Drawing.Point(187, 130);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(75, 23);
            this.ClearButton.TabIndex = 27;
            this.ClearButton.Text = "Clear";
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // DefaultComboBox
            // 
            this.DefaultComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DefaultComboBox.FormattingEnabled = true;
            this.DefaultComboBox.Location = new System.Drawing.Point(462, 28);
            this.DefaultComboBox.Name = "DefaultComboBox";
            this.DefaultComboBox.Size = new System.Drawing.Size(121, 21);
            this.DefaultComboBox.TabIndex = 28;
            this.DefaultComboBox.SelectedIndexChanged += new System.EventHandler(this.DefaultComboBox_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(373, 31);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(77, 13);
            this.label8.TabIndex = 29;
            this.label8.Text = "Default Param:";
            // 
            // ArgumentComboBox2
            // 
            this.ArgumentComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ArgumentComboBox2.FormattingEnabled = true;
            this.ArgumentComboBox2.Location = new System.Drawing.Point(580, 58);
            this.ArgumentComboBox2.Name = "ArgumentComboBox2";
            this.ArgumentComboBox2.Size = new System.Drawing.Size(99, 21);
            this.ArgumentComboBox2.TabIndex = 30;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.SystemInfoPage);
            this.tabControl1.Controls.Add(this.MessagePage);
            this.tabControl1.Controls.Add(this.LogPage);
            this.tabControl1.Controls.Add(this.ObjectInfoPage);
            this.tabControl1.Controls.Add(this.I2C_Tab);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(746, 500);
            this.tabControl1.TabIndex = 31;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // SystemInfoPage
            // 
            this.SystemInfoPage.Location = new System.Drawing.Point(4, 22);
            this.SystemInfoPage.Name = "SystemInfoPage";
            this.SystemInfoPage.Padding = new System.Windows.Forms.Padding(3);
            this.SystemInfoPage.Size = new System.Drawing.Size(738, 474);
            this.SystemInfoPage.TabIndex = 0;
            this.SystemInfoPage.Text = "System Info";
            this.SystemInfoPage.UseVisualStyleBackColor = true;
            // 
            // MessagePage
            // 
            this.MessagePage.Controls.Add(this.DefaultComboBox);
            this.MessagePage.Controls.Add(this.label6);
            this.MessagePage.Controls.Add(this.richTextBox1);
            this.MessagePage.Controls.Add(this.ClearButton);
            this.MessagePage.Controls.Add(this.ArgumentComboBox2);
            this.MessagePage.Controls.Add(this.SendBtton);
            this.MessagePage.Controls.Add(this.Input1TextBox1);
            this.MessagePage.Controls.Add(this.label8);
            this.MessagePage.Controls.Add(this.ActionMessageTypeComboBox);
            this.MessagePage.Controls.Add(this.label4);
            this.MessagePage.Controls.Add(this.SenderMessageComboBox);
            this.MessagePage.Controls.Add(this.Input2TextBox1);
            this.MessagePage.Controls.Add(this.ObjectClassComboBox);
            this.MessagePage.Controls.Add(this.label5);
            this.MessagePage.Controls.Add(this.label3);
            this.MessagePage.Controls.Add(this.Input2TextBox5);
            this.MessagePage.Controls.Add(this.label2);
            this.MessagePage.Controls.Add(this.ArgumentComboBox1);
            this.MessagePage.Controls.Add(this.label1);
            this.MessagePage.Controls.Add(this.Input1TextBox5);
            this.MessagePage.Controls.Add(this.label7);
            this.MessagePage.Controls.Add(this.Input2TextBox4);
            this.MessagePage.Controls.Add(this.Input1TextBox2);
            this.MessagePage.Controls.Add(this.Input1TextBox4);
            this.MessagePage.Controls.Add(this.Input2TextBox2);
            this.MessagePage.Controls.Add(this.Input2TextBox3);
            this.MessagePage.Controls.Add(this.Input1TextBox3);
            this.MessagePage.Location = new System.Drawing.Point(4, 22);
            this.MessagePage.Name = "MessagePage";
            this.MessagePage.Padding = new System.Windows.Forms.Padding(3);
            this.MessagePage.Size = new System.Drawing.Size(738, 474);
            this.MessagePage.TabIndex = 1;
            this.MessagePage.Text = "Messages";
            this.MessagePage.UseVisualStyleBackColor = true;
            this.MessagePage.Click += new System.EventHandler(this.tabPage2_Click);
            // 
            // LogPage
            // 
            this.LogPage.Location = new System.Drawing.Point(4, 22);
            this.LogPage.Name = "LogPage";
            this.LogPage.Size = new System.Drawing.Size(738, 474);
            this.LogPage.TabIndex = 2;
            this.LogPage.Text = "Logs";
            this.LogPage.UseVisualStyleBackColor = true;
            // 
            // ObjectInfoPage
            // 
            this.ObjectInfoPage.Controls.Add(this.Object_Reloadbutton);
            this.ObjectInfoPage.Controls.Add(this.Object_TextBox);
            this.ObjectInfoPage.Location = new System.Drawing.Point(4, 22);
            this.ObjectInfoPage.Name = "ObjectInfoPage";
            this.ObjectInfoPage.Size = new System.Drawing.Size(738, 474);
            this.ObjectInfoPage.TabIndex = 3;
            this.ObjectInfoPage.Text = "Object Info";
            this.ObjectInfoPage.UseVisualStyleBackColor = true;
            // 
            // Object_Reloadbutton
            // 
            this.Object_Reloadbutton.Location = new System.Drawing.Point(45, 427);
            this.Object_Reloadbutton.Name = "Object_Reloadbutton";
            this.Object_Reloadbutton.Size = new System.Drawing.Size(75, 23);
            this.Object_Reloadbutton.TabIndex = 1;
            this.Object_Reloadbutton.Text = "Reload";
            this.Object_Reloadbutton.UseVisualStyleBackColor = true;
            this.Object_Reloadbutton.Click += new System.EventHandler(this.Object_Reloadbutton_Click);
            // 
            // Object_TextBox
            // 
            this.Object_TextBox.Location = new System.Drawing.Point(33, 41);
            this.Object_TextBox.Name = "Object_TextBox";
            this.Object_TextBox.Size = new System.Drawing.Size(649, 379);
            this.Object_TextBox.TabIndex = 0;
            this.Object_TextBox.Text = "";
            // 
            // I2C_Tab
            // 
            this.I2C_Tab.Controls.Add(this.IC2_Find_Button);
            this.I2C_Tab.Controls.Add(this.label10);
            this.I2C_Tab.Controls.Add(this.IC2_Channel_TextBox);
            this.I2C_Tab.Controls.Add(this.label9);
            this.I2C_Tab.Controls.Add(this.IC2_List_comboBox);
            this.I2C_Tab.Controls.Add(this.DeselectButton);
            this.I2C_Tab.Location = new System.Drawing.Point(4, 22);
            this.I2C_Tab.Name = "I2C_Tab";
            this.I2C_Tab.Padding = new System.Windows.Forms.Padding(3);
            this.I2C_Tab.Size = new System.Drawing.Size(738, 474);
            this.I2C_Tab.TabIndex = 4;
            this.I2C_Tab.Text = "I2C";
            this.I2C_Tab.UseVisualStyleBackColor = true;
            // 
            // IC2_Find_Button
            // 
            this.IC2_Find_Button.Location = new System.Drawing.Point(228, 93);
            this.IC2_Find_Button.Name = "IC2_Find_Button";
            this.IC2_Find_Button.Size = new System.Drawing.Size(96, 23);
            this.IC2_Find_Button.TabIndex = 5;
            this.IC2_Find_Button.Text = "Find Channel";
            this.IC2_Find_Button.UseVisualStyleBackColor = true;
            this.IC2_Find_Button.Click += new System.EventHandler(this.IC2_Find_Button_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(337, 73);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(63, 13);
            this.label10.TabIndex = 4;
            this.label10.Text = "On Channel";
            // 
            // IC2_Channel_TextBox
            // 
            this.IC2_Channel_TextBox.Location = new System.Drawing.Point(340, 96);
            this.IC2_Channel_TextBox.Name = "IC2_Channel_TextBox";
            this.IC2_Channel_TextBox.Size = new System.Drawing.Size(100, 20);
            this.IC2_Channel_TextBox.TabIndex = 3;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(30, 103);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(46, 13);
            this.label9.TabIndex = 2;
            this.label9.Text = "Devices";
            // 
            // IC2_List_comboBox
            // 
            this.IC2_List_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.IC2_List_comboBox.FormattingEnabled = true;
            this.IC2_List_comboBox.Location = new System.Drawing.Point(82, 97);
            this.IC2_List_comboBox.Name = "IC2_List_comboBox";
            this.IC2_List_comboBox.Size = new System.Drawing.Size(121, 21);
            this.IC2_List_comboBox.TabIndex = 1;
            // 
            // DeselectButton
            // 
            this.DeselectButton.Location = new System.Drawing.Point(33, 68);
            this.DeselectButton.Name = "DeselectButton";
            this.DeselectButton.Size = new System.Drawing.Size(75, 23);
            this.DeselectButton.TabIndex = 0;
            this.DeselectButton.Text = "Find";
            this.DeselectButton.UseVisualStyleBackColor = true;
            this.DeselectButton.Click += new System.EventHandler(this.DeselectButton_Click);
            // 
            // Close_Button
            // 
            this.Close_Button.Location = new System.Drawing.Point(683, 514);
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Size = new System.Drawing.Size(75, 23);
            this.Close_Button.TabIndex = 32;
            this.Close_Button.Text = "Close";
            this.Close_Button.UseVisualStyleBackColor = true;
            this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MemorytoolStripStatusLabel,
            this.CPUtoolStripProgressBar});
            this.statusStrip1.Location = new System.Drawing.Point(0, 540);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(784, 22);
            this.statusStrip1.TabIndex = 33;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // MemorytoolStripStatusLabel
            // 
            this.MemorytoolStripStatusLabel.Name = "MemorytoolStripStatusLabel";
            this.MemorytoolStripStatusLabel.Size = new System.Drawing.Size(76, 17);
            this.MemorytoolStripStatusLabel.Text = "Memory:0.00";
            // 
            // CPUtoolStripProgressBar
            // 
            this.CPUtoolStripProgressBar.Name = "CPUtoolStripProgressBar";
            this.CPUtoolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // DebugWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.Close_Button);
            this.Controls.Add(this.tabControl1);
            this.Name = "DebugWindow";
            this.Text = "DebugWindow";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DebugWindow_FormClosing);
            this.Shown += new System.EventHandler(this.DebugWindow_Shown);
            this.tabControl1.ResumeLayout(false);
            this.MessagePage.ResumeLayout(false);
            this.MessagePage.PerformLayout();
            this.ObjectInfoPage.ResumeLayout(false);
            this.I2C_Tab.ResumeLayout(false);
            this.I2C_Tab.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox Input1TextBox1;
        private System.Windows.Forms.TextBox Input2TextBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox ArgumentComboBox1;
        private System.Windows.Forms.ComboBox ObjectClassComboBox;
        private System.Windows.Forms.ComboBox SenderMessageComboBox;
        private System.Windows.Forms.ComboBox ActionMessageTypeComboBox;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button SendBtton;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox Input2TextBox2;
        private System.Windows.Forms.TextBox Input1TextBox2;
        private System.Windows.Forms.TextBox Input2TextBox3;
        private System.Windows.Forms.TextBox Input1TextBox3;
        private System.Windows.Forms.TextBox Input2TextBox4;
        private System.Windows.Forms.TextBox Input1TextBox4;
        private System.Windows.Forms.TextBox Input2TextBox5;
        private System.Windows.Forms.TextBox Input1TextBox5;
        private System.Windows.Forms.Button ClearButton;
        private System.Windows.Forms.ComboBox DefaultComboBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox ArgumentComboBox2;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage SystemInfoPage;
        private System.Windows.Forms.TabPage MessagePage;
        private System.Windows.Forms.TabPage LogPage;
        private System.Windows.Forms.TabPage ObjectInfoPage;
        private System.Windows.Forms.Button Object_Reloadbutton;
        private System.Windows.Forms.RichTextBox Object_TextBox;
        private System.Windows.Forms.Button Close_Button;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel MemorytoolStripStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar CPUtoolStripProgressBar;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TabPage I2C_Tab;
        private System.Windows.Forms.Button DeselectButton;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox IC2_List_comboBox;
        private System.Windows.Forms.Button IC2_Find_Button;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox IC2_Channel_TextBox;

        private List<FrontEndDriverBaseClass> _frontEndList;
        private I2CFrontEndLocator _mI2CFrontEnd;

    }
}
