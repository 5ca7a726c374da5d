namespace ControlCenterDaemon
{
    partial class ControlCenterDaemon
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlCenterDaemon));
            this.SuspendLayout();
            // 
            // ControlCenterDaemon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ControlCenterDaemon";
            this.Opacity = 0D;
            this.ShowInTaskbar = false;
            this.Text = "ControlCenterDaemon";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ControlCenterDaemon_FormClosed);
            this.Load += new System.EventHandler(this.ControlCenterDaemon_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
