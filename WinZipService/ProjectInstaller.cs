using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace WinZipService
{
    /// <summary>
    /// RunInstaller(true) lets the install tool find this class and run it when the assembly is
    /// installed.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        /// <summary>
        /// The account stays at its default and the credentials are null, so installation asks for
        /// a user name and password.
        /// </summary>
        private System.ServiceProcess.ServiceProcessInstaller serviceZipProcessInstaller;
        private System.ServiceProcess.ServiceInstaller serviceZipInstaller;
        private System.ComponentModel.IContainer components = null;

        public ProjectInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Nothing here assigns components, so the null check keeps disposal from failing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceZipProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceZipInstaller = new System.ServiceProcess.ServiceInstaller();

            this.serviceZipProcessInstaller.Password = null;
            this.serviceZipProcessInstaller.Username = null;

            this.serviceZipInstaller.ServiceName = "WinZipService";//设置安装过程显示期的服务名称

            this.Installers.AddRange(new System.Configuration.Install.Installer[] { this.serviceZipProcessInstaller, this.serviceZipInstaller });
        }
        #endregion
    }
}
