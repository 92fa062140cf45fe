/*
 * Installer, picked up by installation tools through RunInstaller, that registers the program as a
 * Windows service running under LocalSystem and starting automatically.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;

namespace AdminLogoObjectService
{
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private IContainer components = null;
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null username and password suit LocalSystem, which needs no credentials.
        /// </summary>
        private void InitializeComponent() {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // serviceProcessInstaller1
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // serviceInstaller1
            this.serviceInstaller1.Description = "AlteTix tarafından sağlanan lobject servisidir";
            this.serviceInstaller1.DisplayName = "AlteTix LObject Servisi";
            this.serviceInstaller1.ServiceName = "ServiceAlteTixLogoObject";
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // ProjectInstaller
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});

        }
    }
}
