/*
 * Shows a registration window that collects a name, a company and a product key, sends them to the
 * license service, and offers a trial as an alternative. The constructor checks for administrator
 * rights. Without them it disables the register button, and a form-level mouse handler explains
 * why when the pointer is over that button. Registering reads a drive serial as the machine ID,
 * calls LAUS.registerLicense, and turns the reply string into a message, usually followed by an
 * application restart. The trial button asks the service to start a trial and restarts only when
 * days remain.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace AtmoX2
{
    public class Produktregistration : Form
    {
        /// <summary>
        /// Created here rather than in the designer container, and used only by the mouse-move
        /// hint; toolTip1 is a separate tooltip attached to the info button.
        /// </summary>
        private ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Tracks whether the hint is currently visible, so the many MouseMove events while
        /// hovering show it once instead of on every pixel of movement.
        /// </summary>
        private bool isShown = false;
        private IContainer components;
        private GroupBox groupBox1;
        private Label label2;
        private Label label1;
        private TextBox tb_vorname;
        private Label label3;
        private TextBox tb_nachname;
        private TextBox tb_firma;
        private TextBox tb_serial;
        private Label label4;
        private Button btn_aktivieren;
        private Button info;
        private ToolTip toolTip1;
        private Button btn_testversion;

        public Produktregistration()
        {
            InitializeComponent();
            // Registration writes the serial under HKEY_LOCAL_MACHINE in LAUS.writeLicensetoReg,
            // which is why only administrators get an enabled button.
            if (!LicenseAndUpdateServices.LAUS.IsAdministrator())
            {
                // The form, not the button, tracks the pointer, and GetChildAtPoint finds the
                // button from the form's coordinates.
                this.MouseMove += new MouseEventHandler(Produktregistration_MouseMove);
                btn_aktivieren.Enabled = false;
            }

        }

        private void Produktregistration_MouseMove(object sender, MouseEventArgs e)
        {

            // GetChildAtPoint looks only at direct children of the form; btn_aktivieren is added
            // straight to the form's Controls in InitializeComponent, so this comparison can match
            // it.
            if (btn_aktivieren == this.GetChildAtPoint(e.Location))
            {

                if (!isShown)
                {
                    toolTip.Show("Sie benötigen Adminrechte um das Produkt zu Registrieren\nYou need admin privileges to register this product", this, e.Location);
                    isShown = true;
                }


            }
            else
            {
                toolTip.Hide(btn_aktivieren);
                // Clearing the flag lets the hint appear again the next time the pointer enters
                // the button.
                isShown = false;
            }

        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        private void label1_Click_1(object sender, EventArgs e)
        {

        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void info_Click(object sender, EventArgs e)
        {

        }

        private void Produktregistration_Load(object sender, EventArgs e)
        {



        }

        /// <summary>
        /// Empty name and company fields are allowed, because the info tooltip marks them as
        /// optional. A key that fails the local format check comes back as "WRONG" without any
        /// network call, and any exception during the request comes back as "ERROR". A reply not
        /// listed in the switch shows nothing. If getWinID throws because no drive reports a
        /// serial, the exception leaves this handler.
        /// </summary>
        private void btn_aktivieren_Click(object sender, EventArgs e)
        {
            string vorname = tb_vorname.Text;
            string nachname = tb_nachname.Text;
            string company = tb_firma.Text;
            string serial = tb_serial.Text;
            LicenseAndUpdateServices.LAUS laus = new LicenseAndUpdateServices.LAUS("AtmoX", "laus.vendor.example");
            string winID = laus.getWinID();
            // The user is sent as first name, a space, then last name, so two empty fields send a
            // single space.
            string result = laus.registerLicense(serial, winID, company, vorname + " " + nachname);
            switch (result)
            {
                case "OK":
                    MessageBox.Show("Registrierung erfolgreich\nSuccess", "Success");
                    Application.Restart();
                    break;
                case "WRONG":
                    MessageBox.Show("Der angegebene Serial ist ungültig.\nWrong srial", "Error");
                    Application.Restart();
                    break;
                // Unlike the other outcomes, this one does not restart, so the form stays open
                // with its entries for another attempt.
                case "INUSE":
                    MessageBox.Show("Der angegebene Schlüssel ist bereits in Benutzung\nThis serial is allready in use", "Error");
                    break;
                case "ERROR":
                    MessageBox.Show("Möglicherweise sind Sie Offline, probieren Sie es bitte erneunt mit einer funktionierenden Internetverbindung.\nThere was a problem, maybe you are offline?", "Error");
                    Application.Restart();
                    break;
            }
        }

        /// <summary>
        /// Lets a caller turn off the trial button before the form is shown.
        /// </summary>
        public void disableTestbtn()
        {
            btn_testversion.Enabled = false;
        }

        private void tb_vorname_TextChanged(object sender, EventArgs e)
        {

        }

        private void toolTip1_Popup_1(object sender, PopupEventArgs e)
        {

        }

        /// <summary>
        /// Wired to btn_testversion. registerTestphase returns 0 for any failure, including being
        /// offline, so an unreachable server also leads to the expired message.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            LicenseAndUpdateServices.LAUS laus = new LicenseAndUpdateServices.LAUS("AtmoX", "laus.vendor.example");
            string winId = laus.getWinID();
            int TestphaseDays = laus.registerTestphase(winId);
            if (TestphaseDays > 0)
                Application.Restart();
            else
                MessageBox.Show("Die Testphase ist abgelaufen. Bitte registrieren sie ihr Produkt.\nThe testingphase is over. Please register the product.","Register now");
        }

        /// <summary>
        /// components owns toolTip1; the toolTip field was created without a container and is not
        /// released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The personal fields sit inside groupBox1, while the key box and both buttons are direct
        /// children of the form; the hover check in Produktregistration_MouseMove depends on that
        /// placement.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Produktregistration));
            this.groupBox1 = new GroupBox();
            this.info = new Button();
            this.tb_firma = new TextBox();
            this.label3 = new Label();
            this.tb_nachname = new TextBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.tb_vorname = new TextBox();
            this.tb_serial = new TextBox();
            this.label4 = new Label();
            this.btn_aktivieren = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.btn_testversion = new Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = SystemColors.Control;
            this.groupBox1.Controls.Add(this.info);
            this.groupBox1.Controls.Add(this.tb_firma);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.tb_nachname);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.tb_vorname);
            this.groupBox1.Location = new Point(50, 25);
            this.groupBox1.Margin = new Padding(50, 0, 50, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(500, 154);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Angaben zur Person";
            this.groupBox1.Enter += new EventHandler(this.groupBox1_Enter);
            // 
            // info
            // 
            this.info.BackColor = SystemColors.Control;
            this.info.BackgroundImage = (Image)resources.GetObject("info.BackgroundImage");
            this.info.BackgroundImageLayout = ImageLayout.Center;
            this.info.CausesValidation = false;
            this.info.FlatAppearance.BorderColor = Color.Red;
            this.info.Location = new Point(338, 65);
            this.info.Name = "info";
            this.info.Size = new Size(117, 75);
            this.info.TabIndex = 6;
            this.toolTip1.SetToolTip(this.info, "Die Angaben zur Person dienen nur als Erleichterung für den Support und sind keine Pflichtfelder");
            this.info.UseVisualStyleBackColor = false;
            this.info.Click += new EventHandler(this.info_Click);
            // 
            // tb_firma
            // 
            this.tb_firma.Location = new Point(83, 93);
            this.tb_firma.Name = "tb_firma";
            this.tb_firma.Size = new Size(150, 20);
            this.tb_firma.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Enabled = false;
            this.label3.Location = new Point(28, 96);
            this.label3.Name = "label3";
            this.label3.Size = new Size(35, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Firma";
            this.label3.Click += new EventHandler(this.label3_Click);
            // 
            // tb_nachname
            // 
            this.tb_nachname.Location = new Point(323, 34);
            this.tb_nachname.Name = "tb_nachname";
            this.tb_nachname.Size = new Size(150, 20);
            this.tb_nachname.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Enabled = false;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(258, 37);
            this.label2.Name = "label2";
            this.label2.Size = new Size(62, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Nachname";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Cursor = Cursors.Default;
            this.label1.Enabled = false;
            this.label1.Location = new Point(28, 37);
            this.label1.Name = "label1";
            this.label1.Size = new Size(52, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Vorname";
            this.label1.Click += new EventHandler(this.label1_Click_1);
            // 
            // tb_vorname
            // 
            this.tb_vorname.Location = new Point(83, 34);
            this.tb_vorname.Name = "tb_vorname";
            this.tb_vorname.Size = new Size(150, 20);
            this.tb_vorname.TabIndex = 0;
            this.tb_vorname.TextChanged += new EventHandler(this.tb_vorname_TextChanged);
            // 
            // tb_serial
            // 
            this.tb_serial.Location = new Point(133, 241);
            this.tb_serial.Name = "tb_serial";
            this.tb_serial.Size = new Size(330, 20);
            this.tb_serial.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Enabled = false;
            this.label4.Location = new Point(268, 214);
            this.label4.Name = "label4";
            this.label4.Size = new Size(64, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Produktschlüssel";
            // 
            // btn_aktivieren
            // 
            this.btn_aktivieren.Location = new Point(133, 303);
            this.btn_aktivieren.Name = "btn_aktivieren";
            this.btn_aktivieren.Size = new Size(160, 23);
            this.btn_aktivieren.TabIndex = 3;
            this.btn_aktivieren.Text = "Registrieren";
            this.btn_aktivieren.UseVisualStyleBackColor = true;
            this.btn_aktivieren.Click += new EventHandler(this.btn_aktivieren_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            this.toolTip1.Popup += new PopupEventHandler(this.toolTip1_Popup_1);
            // 
            // btn_testversion
            // 
            this.btn_testversion.Location = new Point(303, 303);
            this.btn_testversion.Name = "btn_testversion";
            this.btn_testversion.Size = new Size(160, 23);
            this.btn_testversion.TabIndex = 4;
            this.btn_testversion.Text = "14 Tage Testphase";
            this.btn_testversion.UseVisualStyleBackColor = true;
            this.btn_testversion.Click += new EventHandler(this.button1_Click);
            // 
            // Produktregistration
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(584, 361);
            this.Controls.Add(this.btn_testversion);
            this.Controls.Add(this.btn_aktivieren);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tb_serial);
            this.Controls.Add(this.groupBox1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Produktregistration";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Produkt Registrieren";
            this.Load += new EventHandler(this.Produktregistration_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
