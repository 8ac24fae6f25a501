/*
 * Shows a tabbed control for calibrating the ribbon, film and lamination sensors. Each button
 * sends a fixed command string from the resources to the printer named in the stored printer
 * properties, using BidiPrinter.QueryPrinter. InitializeView must run before any button is
 * clicked, because every handler reads _printerProps. InitializeView also decides whether the
 * lamination tab is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using HDP6600.DriverUI.dvm;
using HDP6600.DriverUI.utl.Properties;
using IBidiImport;

namespace HDP6600.DriverUI.utl.PrinterControls;

public class CalibrateSensors : XtraUserControl, IPrinterControl
{
	private PrinterProperties _printerProps;

	private IContainer components;

	private XtraTabControl xtraTabControlCalibrateSensors;

	private XtraTabPage xtraTabPageCalRibbon;

	private XtraTabPage xtraTabPageCalFilm;

	private XtraTabPage xtraTabPageCalLam;

	private LabelControl labelControlCalRibbon;

	private SimpleButton simpleButtonCalRibbon;

	private GroupControl groupControlCalFilm;

	private SimpleButton simpleButtonCalFilm;

	private LabelControl labelControlCalFim;

	private GroupControl groupControlCalLam;

	private LabelControl labelControlCalLam;

	private SimpleButton simpleButtonCalLam2;

	private SimpleButton simpleButtonCalLam1;

	private GroupControl groupControlCalRibbon;

	public CalibrateSensors()
	{
		// Removing the handler before adding it leaves one FindAssembly subscription on the
		// process-wide event, however many instances are built. It runs before
		// InitializeComponent, so embedded assemblies can be resolved while the controls are
		// created.
		AppDomain.CurrentDomain.AssemblyResolve -= EmbeddedAssemblyLoader.FindAssembly;
		AppDomain.CurrentDomain.AssemblyResolve += EmbeddedAssemblyLoader.FindAssembly;
		InitializeComponent();
	}

	public bool InitializeView(PrinterProperties printerProps)
	{
		_printerProps = printerProps;
		// InitializeComponent hides this tab at first. It becomes visible when either lamination
		// module flag is true, and stays hidden when both are false.
		xtraTabPageCalLam.PageVisible = _printerProps.DeviceConfig.LaminationModule1 || _printerProps.DeviceConfig.LaminationModule2;
		return true;
	}

	public void OnClose(object sender, EventArgs e)
	{
	}

	private void simpleButtonCalRibbon_Click(object sender, EventArgs e)
	{
		BidiPrinter.QueryPrinter(_printerProps.PrinterName, Resources.CalRibbon_cmd);
	}

	private void simpleButtonCalFilm_Click(object sender, EventArgs e)
	{
		BidiPrinter.QueryPrinter(_printerProps.PrinterName, Resources.CalFilm_cmd);
	}

	private void simpleButtonCalLam1_Click(object sender, EventArgs e)
	{
		// The two lamination buttons send different commands.
		BidiPrinter.QueryPrinter(_printerProps.PrinterName, Resources.CalLam1_cmd);
	}

	private void simpleButtonCalLam2_Click(object sender, EventArgs e)
	{
		BidiPrinter.QueryPrinter(_printerProps.PrinterName, Resources.CalLam2_cmd);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HDP6600.DriverUI.utl.PrinterControls.CalibrateSensors));
		this.xtraTabControlCalibrateSensors = new DevExpress.XtraTab.XtraTabControl();
		this.xtraTabPageCalRibbon = new DevExpress.XtraTab.XtraTabPage();
		this.groupControlCalRibbon = new DevExpress.XtraEditors.GroupControl();
		this.labelControlCalRibbon = new DevExpress.XtraEditors.LabelControl();
		this.simpleButtonCalRibbon = new DevExpress.XtraEditors.SimpleButton();
		this.xtraTabPageCalFilm = new DevExpress.XtraTab.XtraTabPage();
		this.groupControlCalFilm = new DevExpress.XtraEditors.GroupControl();
		this.simpleButtonCalFilm = new DevExpress.XtraEditors.SimpleButton();
		this.labelControlCalFim = new DevExpress.XtraEditors.LabelControl();
		this.xtraTabPageCalLam = new DevExpress.XtraTab.XtraTabPage();
		this.groupControlCalLam = new DevExpress.XtraEditors.GroupControl();
		this.simpleButtonCalLam1 = new DevExpress.XtraEditors.SimpleButton();
		this.simpleButtonCalLam2 = new DevExpress.XtraEditors.SimpleButton();
		this.labelControlCalLam = new DevExpress.XtraEditors.LabelControl();
		((System.ComponentModel.ISupportInitialize)(this.xtraTabControlCalibrateSensors)).BeginInit();
		this.xtraTabControlCalibrateSensors.SuspendLayout();
		this.xtraTabPageCalRibbon.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.groupControlCalRibbon)).BeginInit();
		this.groupControlCalRibbon.SuspendLayout();
		this.xtraTabPageCalFilm.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.groupControlCalFilm)).BeginInit();
		this.groupControlCalFilm.SuspendLayout();
		this.xtraTabPageCalLam.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.groupControlCalLam)).BeginInit();
		this.groupControlCalLam.SuspendLayout();
		base.SuspendLayout();
		resources.ApplyResources(this.xtraTabControlCalibrateSensors, "xtraTabControlCalibrateSensors");
		this.xtraTabControlCalibrateSensors.Name = "xtraTabControlCalibrateSensors";
		this.xtraTabControlCalibrateSensors.SelectedTabPage = this.xtraTabPageCalRibbon;
		this.xtraTabControlCalibrateSensors.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[3] { this.xtraTabPageCalRibbon, this.xtraTabPageCalFilm, this.xtraTabPageCalLam });
		this.xtraTabPageCalRibbon.Controls.Add(this.groupControlCalRibbon);
		resources.ApplyResources(this.xtraTabPageCalRibbon, "xtraTabPageCalRibbon");
		this.xtraTabPageCalRibbon.Name = "xtraTabPageCalRibbon";
		this.groupControlCalRibbon.Controls.Add(this.labelControlCalRibbon);
		this.groupControlCalRibbon.Controls.Add(this.simpleButtonCalRibbon);
		resources.ApplyResources(this.groupControlCalRibbon, "groupControlCalRibbon");
		this.groupControlCalRibbon.Name = "groupControlCalRibbon";
		resources.ApplyResources(this.labelControlCalRibbon, "labelControlCalRibbon");
		this.labelControlCalRibbon.Name = "labelControlCalRibbon";
		resources.ApplyResources(this.simpleButtonCalRibbon, "simpleButtonCalRibbon");
		this.simpleButtonCalRibbon.Name = "simpleButtonCalRibbon";
		this.simpleButtonCalRibbon.Click += new System.EventHandler(simpleButtonCalRibbon_Click);
		this.xtraTabPageCalFilm.Controls.Add(this.groupControlCalFilm);
		resources.ApplyResources(this.xtraTabPageCalFilm, "xtraTabPageCalFilm");
		this.xtraTabPageCalFilm.Name = "xtraTabPageCalFilm";
		this.groupControlCalFilm.Controls.Add(this.simpleButtonCalFilm);
		this.groupControlCalFilm.Controls.Add(this.labelControlCalFim);
		resources.ApplyResources(this.groupControlCalFilm, "groupControlCalFilm");
		this.groupControlCalFilm.Name = "groupControlCalFilm";
		resources.ApplyResources(this.simpleButtonCalFilm, "simpleButtonCalFilm");
		this.simpleButtonCalFilm.Name = "simpleButtonCalFilm";
		this.simpleButtonCalFilm.Click += new System.EventHandler(simpleButtonCalFilm_Click);
		resources.ApplyResources(this.labelControlCalFim, "labelControlCalFim");
		this.labelControlCalFim.Name = "labelControlCalFim";
		this.xtraTabPageCalLam.Controls.Add(this.groupControlCalLam);
		resources.ApplyResources(this.xtraTabPageCalLam, "xtraTabPageCalLam");
		this.xtraTabPageCalLam.Name = "xtraTabPageCalLam";
		this.xtraTabPageCalLam.PageVisible = false;
		this.groupControlCalLam.Controls.Add(this.simpleButtonCalLam1);
		this.groupControlCalLam.Controls.Add(this.simpleButtonCalLam2);
		this.groupControlCalLam.Controls.Add(this.labelControlCalLam);
		resources.ApplyResources(this.groupControlCalLam, "groupControlCalLam");
		this.groupControlCalLam.Name = "groupControlCalLam";
		resources.ApplyResources(this.simpleButtonCalLam1, "simpleButtonCalLam1");
		this.simpleButtonCalLam1.Name = "simpleButtonCalLam1";
		this.simpleButtonCalLam1.Click += new System.EventHandler(simpleButtonCalLam1_Click);
		resources.ApplyResources(this.simpleButtonCalLam2, "simpleButtonCalLam2");
		this.simpleButtonCalLam2.Name = "simpleButtonCalLam2";
		this.simpleButtonCalLam2.Click += new System.EventHandler(simpleButtonCalLam2_Click);
		resources.ApplyResources(this.labelControlCalLam, "labelControlCalLam");
		this.labelControlCalLam.Name = "labelControlCalLam";
		resources.ApplyResources(this, "$this");
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(this.xtraTabControlCalibrateSensors);
		base.Name = "CalibrateSensors";
		((System.ComponentModel.ISupportInitialize)(this.xtraTabControlCalibrateSensors)).EndInit();
		this.xtraTabControlCalibrateSensors.ResumeLayout(false);
		this.xtraTabPageCalRibbon.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.groupControlCalRibbon)).EndInit();
		this.groupControlCalRibbon.ResumeLayout(false);
		this.groupControlCalRibbon.PerformLayout();
		this.xtraTabPageCalFilm.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.groupControlCalFilm)).EndInit();
		this.groupControlCalFilm.ResumeLayout(false);
		this.groupControlCalFilm.PerformLayout();
		this.xtraTabPageCalLam.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.groupControlCalLam)).EndInit();
		this.groupControlCalLam.ResumeLayout(false);
		this.groupControlCalLam.PerformLayout();
		base.ResumeLayout(false);
	}
}
