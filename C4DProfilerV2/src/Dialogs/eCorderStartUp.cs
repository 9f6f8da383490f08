/*
 * Shows a startup window while hardware is scanned for, passing notifications from
 * NotificationCenterV2 into a message label and closing itself when a found message arrives. The
 * constructor registers PowerLabUpdateStatusEvent and starts a 25-second timer. Either a Connected
 * state or that timer's tick unlocks the Analysis and Exit buttons. DialogResult tells the caller
 * how the dialog ended: OK when a unit is found, Ignore from Analysis, and Abort from Exit, which
 * also ends the application.
 */
using C4DProfilerV2.Properties;
using InterfaceFactoryNS;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C4DProfilerV2.Dialogs
{
    public class eCorderStartUp : Form
    {
        public eCorderStartUp()
        {
            InitializeComponent();

            // This registration is paired with DeRegister in CloseDialog, so notifications stop
            // once the form closes through that path.
            NotificationCenterV2.GetNc().Register(PowerLabUpdateStatusEvent, ClassId.CReceptorNotifier);
            deviceStatusLabel.Text = "";
            messageLabel.Text = "Starting up...";

            exitButton.Enabled = false;
            AnalysisButton.Enabled = false;
            // The interval is 25000 ms, so the buttons unlock after 25 seconds even if no
            // Connected state ever arrives.
            timer1.Enabled = true;
            // This is the default result, kept until a button or a found message replaces it.
            DialogResult = DialogResult.OK;
        }

        private void eCorderStartUp_Load(object sender, EventArgs e)
        {
        }

        private void CloseDialog()
        {
            // Shut down any more warnings. 
            timer1.Enabled = false;
            NotificationCenterV2.GetNc().DeRegister(PowerLabUpdateStatusEvent, ClassId.CReceptorNotifier);
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Stops the marquee before reporting Ignore and closing.
            progressBar1.Style = ProgressBarStyle.Continuous;
            progressBar1.MarqueeAnimationSpeed = 0;
            DialogResult = DialogResult.Ignore;
            CloseDialog();
        }

        /// <summary>
        /// This event is called whenever eCorderState is updated by the driver
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PowerLabUpdateStatusEvent(object sender, EventMessageV2 e)
        {
            // Display the current state of the eCorder
            if (e.PayLoadType2 == PayLoadType.ECorderState)
            {
                // The cast relies on MessageData2 holding an ECorderState whenever PayLoadType2
                // says so. Only Connected shows the attached string and unlocks the buttons.
                if ((ECorderState)e.MessageData2 == ECorderState.Connected)
                {
                    if (e.PayLoadType == PayLoadType.String)
                    {
                        messageLabel.Text = (string)e.MessageData;
                    }

                    AllowUserToQuit();
                }
            }

            // Display the latest status message.
            if (e.MessageId == MessageId.HOST_STATUS)
            {
                // A string payload replaces the label text. Other payload types leave the label
                // unchanged.
                if (e.PayLoadType == PayLoadType.String)
                {
                    messageLabel.Text = (string)e.MessageData;
                }
            }
            else if (e.MessageId == MessageId.ECORDER_FOUND)
            {
                // The found message closes the dialog without a button press, reporting OK.
                DialogResult = DialogResult.OK;
                CloseDialog();
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var myCp = base.CreateParams;
                // 512 is the Win32 CS_NOCLOSE class style, which removes the title-bar close box,
                // so the dialog ends only through its buttons or a found message.
                myCp.ClassStyle |= CP_NOCLOSE_BUTTON;

                return myCp;
            }
        }

        private void rescanButton_Click(object sender, EventArgs e)
        {
            // Restarts the moving marquee at speed 30, undoing the stop made in AllowUserToQuit.
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.MarqueeAnimationSpeed = 30;
        }

        private const int CP_NOCLOSE_BUTTON = 512;

        private IContainer components;
        private Label messageLabel;
        private Button AnalysisButton;
        private PictureBox pictureBox1;
        private Button exitButton;
        private ProgressBar progressBar1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel deviceStatusLabel;
        private Timer timer1;

        private void exitButton_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            // Application.Exit bypasses CloseDialog, so the timer is stopped here directly and the
            // handler is not deregistered.
            DialogResult = DialogResult.Abort;
            Application.Exit();
        }

        private void AllowUserToQuit()
        {
            exitButton.Enabled = true;
            AnalysisButton.Enabled = true;
            timer1.Enabled = false;
            // Speed 0 freezes the marquee but keeps its Marquee style. Only the Analysis handler
            // switches the bar to Continuous.
            progressBar1.MarqueeAnimationSpeed = 0;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            AllowUserToQuit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(eCorderStartUp));
            messageLabel = new Label();
            AnalysisButton = new Button();
            pictureBox1 = new PictureBox();
            exitButton = new Button();
            progressBar1 = new ProgressBar();
            statusStrip1 = new StatusStrip();
            deviceStatusLabel = new ToolStripStatusLabel();
            timer1 = new Timer(components);
            ((ISupportInitialize)pictureBox1).BeginInit();
            statusStrip1.SuspendLayout();
            SuspendLayout();

            // 
            // messageLabel
            // 
            messageLabel.AutoSize = true;
            messageLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            messageLabel.Location = new Point(13, 76);
            messageLabel.Name = "messageLabel";
            messageLabel.Size = new Size(142, 16);
            messageLabel.TabIndex = 1;
            messageLabel.Text = "Looking For e-corder...";

            // 
            // AnalysisButton
            // 
            AnalysisButton.Location = new Point(303, 10);
            AnalysisButton.Name = "AnalysisButton";
            AnalysisButton.Size = new Size(75, 30);
            AnalysisButton.TabIndex = 2;
            AnalysisButton.Text = "Analysis";
            AnalysisButton.UseVisualStyleBackColor = true;
            AnalysisButton.Click += new EventHandler(button1_Click);

            // 
            // pictureBox1
            // 
            pictureBox1.Image = (Image)Resources.eDAQlogo;
            pictureBox1.Location = new Point(10, 10);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(90, 30);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 3;
            pictureBox1.TabStop = false;

            // 
            // exitButton
            // 
            exitButton.Location = new Point(303, 46);
            exitButton.Name = "exitButton";
            exitButton.Size = new Size(75, 27);
            exitButton.TabIndex = 6;
            exitButton.Text = "Exit";
            exitButton.UseVisualStyleBackColor = true;
            exitButton.Click += new EventHandler(exitButton_Click);

            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(10, 95);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(368, 23);
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.TabIndex = 7;

            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new ToolStripItem[]{deviceStatusLabel});
            statusStrip1.Location = new Point(0, 130);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new Size(390, 22);
            statusStrip1.TabIndex = 8;
            statusStrip1.Text = "statusStrip1";

            // 
            // deviceStatusLabel
            // 
            deviceStatusLabel.Name = "deviceStatusLabel";
            deviceStatusLabel.Size = new Size(0, 17);

            // 
            // timer1
            // 
            timer1.Interval = 25000;
            timer1.Tick += new EventHandler(timer1_Tick);

            // 
            // eCorderStartUp
            // 
            AcceptButton = AnalysisButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(390, 152);
            Controls.Add(statusStrip1);
            Controls.Add(progressBar1);
            Controls.Add(exitButton);
            Controls.Add(pictureBox1);
            Controls.Add(AnalysisButton);
            Controls.Add(messageLabel);
            FormBorderStyle = FormBorderStyle.Fixed3D;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "eCorderStartUp";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "ralviVo: Scanning for Hardware Units";
            Load += new EventHandler(eCorderStartUp_Load);
            ((ISupportInitialize)pictureBox1).EndInit();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
