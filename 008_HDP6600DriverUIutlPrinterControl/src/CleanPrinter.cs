/*
 * Shows a tabbed control for cleaning the card path, the film drive roller and the laminator. Each
 * tab has a button that sends its own resource command to the printer named in the stored printer
 * properties, using BidiPrinter.QueryPrinter. InitializeView must be called first, since the
 * handlers read _printerProps. InitializeView also shows the laminator tab only when a lamination
 * module is configured.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using HDP6600.DriverUI.dvm;
using HDP6600.DriverUI.utl.Properties;
using IBidiImport;

namespace HDP6600.DriverUI.utl.PrinterControls;

public class CleanPrinter : XtraUserControl, IPrinterControl
{
	private PrinterProperties _printerProps;

	private IContainer components;

	private PictureEdit pictureEdit1;

	private SimpleButton simpleButtonStartClean;

	private XtraTabControl xtraTabControl_clean;

	private XtraTabPage xtraTabPage_cardPath;

	private LabelControl labelControl1;

	private XtraTabPage xtraTabPage_filmRoller;

	private LabelControl labelControl2;

	private SimpleButton btn_cleanFilm;

	private XtraTabPage xtraTabPage_laminator;

	private SimpleButton btn_cleanLaminator;

	private LabelControl labelControl3;

	private PictureEdit pictureEdit2;

	private PictureEdit pictureCleaningFilmRoller;

	public CleanPrinter()
	{
		// Unsubscribing first keeps a single FindAssembly handler on the shared event across
		// instances. It runs before InitializeComponent so embedded libraries resolve when the
		// controls are built.
		AppDomain.CurrentDomain.AssemblyResolve -= EmbeddedAssemblyLoader.FindAssembly;
		AppDomain.CurrentDomain.AssemblyResolve += EmbeddedAssemblyLoader.FindAssembly;
		InitializeComponent();
	}

	public bool InitializeView(PrinterProperties printerProps)
	{
		_printerProps = printerProps;
		// The laminator tab shows when either module flag is true.
		xtraTabPage_laminator.PageVisible = _printerProps.DeviceConfig.LaminationModule1 || _printerProps.DeviceConfig.LaminationModule2;
		return true;
	}

	public void OnClose(object sender, EventArgs e)
	{
	}

	private void simpleButtonStartClean_Click(object sender, EventArgs e)
	{
		// This button cleans the card path.
		BidiPrinter.QueryPrinter(_printerProps.PrinterName, Resources.CleanPrinter_cmd);
	}

	private void btn_cleanFilm_Click(object sender, EventArgs e)
	{
		BidiPrinter.QueryPrinter(_printerProps.PrinterName, Resources.CleanFilm_cmd);
	}

	private void btn_cleanLaminator_Click(object sender, EventArgs e)
	{
		BidiPrinter.QueryPrinter(_printerProps.PrinterName, Resources.CleanLaminator_cmd);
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HDP6600.DriverUI.utl.PrinterControls.CleanPrinter));
		this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
		this.simpleButtonStartClean = new DevExpress.XtraEditors.SimpleButton();
		this.xtraTabControl_clean = new DevExpress.XtraTab.XtraTabControl();
		this.xtraTabPage_cardPath = new DevExpress.XtraTab.XtraTabPage();
		this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
		this.xtraTabPage_filmRoller = new DevExpress.XtraTab.XtraTabPage();
		this.pictureCleaningFilmRoller = new DevExpress.XtraEditors.PictureEdit();
		this.btn_cleanFilm = new DevExpress.XtraEditors.SimpleButton();
		this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
		this.xtraTabPage_laminator = new DevExpress.XtraTab.XtraTabPage();
		this.pictureEdit2 = new DevExpress.XtraEditors.PictureEdit();
		this.btn_cleanLaminator = new DevExpress.XtraEditors.SimpleButton();
		this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
		((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.xtraTabControl_clean)).BeginInit();
		this.xtraTabControl_clean.SuspendLayout();
		this.xtraTabPage_cardPath.SuspendLayout();
		this.xtraTabPage_filmRoller.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.pictureCleaningFilmRoller.Properties)).BeginInit();
		this.xtraTabPage_laminator.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.pictureEdit2.Properties)).BeginInit();
		base.SuspendLayout();
		this.pictureEdit1.EditValue = HDP6600.DriverUI.utl.Properties.Resources.HDP6600_Cleaning;
		resources.ApplyResources(this.pictureEdit1, "pictureEdit1");
		this.pictureEdit1.Name = "pictureEdit1";
		this.pictureEdit1.Properties.AllowFocused = false;
		this.pictureEdit1.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("pictureEdit1.Properties.Appearance.Font");
		this.pictureEdit1.Properties.Appearance.Options.UseFont = true;
		resources.ApplyResources(this.simpleButtonStartClean, "simpleButtonStartClean");
		this.simpleButtonStartClean.Name = "simpleButtonStartClean";
		this.simpleButtonStartClean.Click += new System.EventHandler(simpleButtonStartClean_Click);
		resources.ApplyResources(this.xtraTabControl_clean, "xtraTabControl_clean");
		this.xtraTabControl_clean.Name = "xtraTabControl_clean";
		this.xtraTabControl_clean.SelectedTabPage = this.xtraTabPage_cardPath;
		this.xtraTabControl_clean.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[3] { this.xtraTabPage_cardPath, this.xtraTabPage_filmRoller, this.xtraTabPage_laminator });
		this.xtraTabPage_cardPath.Controls.Add(this.labelControl1);
		this.xtraTabPage_cardPath.Controls.Add(this.pictureEdit1);
		this.xtraTabPage_cardPath.Controls.Add(this.simpleButtonStartClean);
		this.xtraTabPage_cardPath.Name = "xtraTabPage_cardPath";
		resources.ApplyResources(this.xtraTabPage_cardPath, "xtraTabPage_cardPath");
		this.labelControl1.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl1.Appearance.Font");
		this.labelControl1.Appearance.Options.UseFont = true;
		this.labelControl1.Appearance.Options.UseTextOptions = true;
		this.labelControl1.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.Word;
		this.labelControl1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
		this.labelControl1.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
		resources.ApplyResources(this.labelControl1, "labelControl1");
		this.labelControl1.Name = "labelControl1";
		this.xtraTabPage_filmRoller.Controls.Add(this.pictureCleaningFilmRoller);
		this.xtraTabPage_filmRoller.Controls.Add(this.btn_cleanFilm);
		this.xtraTabPage_filmRoller.Controls.Add(this.labelControl2);
		this.xtraTabPage_filmRoller.Name = "xtraTabPage_filmRoller";
		resources.ApplyResources(this.xtraTabPage_filmRoller, "xtraTabPage_filmRoller");
		this.pictureCleaningFilmRoller.EditValue = HDP6600.DriverUI.utl.Properties.Resources.HDP6600_CleaningFilmDriveRoller;
		resources.ApplyResources(this.pictureCleaningFilmRoller, "pictureCleaningFilmRoller");
		this.pictureCleaningFilmRoller.Name = "pictureCleaningFilmRoller";
		this.pictureCleaningFilmRoller.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
		this.pictureCleaningFilmRoller.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
		resources.ApplyResources(this.btn_cleanFilm, "btn_cleanFilm");
		this.btn_cleanFilm.Name = "btn_cleanFilm";
		this.btn_cleanFilm.Click += new System.EventHandler(btn_cleanFilm_Click);
		this.labelControl2.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl2.Appearance.Font");
		this.labelControl2.Appearance.Options.UseFont = true;
		this.labelControl2.Appearance.Options.UseTextOptions = true;
		this.labelControl2.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.Word;
		this.labelControl2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
		this.labelControl2.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
		resources.ApplyResources(this.labelControl2, "labelControl2");
		this.labelControl2.Name = "labelControl2";
		this.xtraTabPage_laminator.Appearance.PageClient.BackColor = System.Drawing.Color.White;
		this.xtraTabPage_laminator.Appearance.PageClient.Options.UseBackColor = true;
		this.xtraTabPage_laminator.Controls.Add(this.pictureEdit2);
		this.xtraTabPage_laminator.Controls.Add(this.btn_cleanLaminator);
		this.xtraTabPage_laminator.Controls.Add(this.labelControl3);
		this.xtraTabPage_laminator.Name = "xtraTabPage_laminator";
		resources.ApplyResources(this.xtraTabPage_laminator, "xtraTabPage_laminator");
		this.pictureEdit2.EditValue = HDP6600.DriverUI.utl.Properties.Resources.HDP6600_CleaningLam;
		resources.ApplyResources(this.pictureEdit2, "pictureEdit2");
		this.pictureEdit2.Name = "pictureEdit2";
		this.pictureEdit2.Properties.AllowFocused = false;
		this.pictureEdit2.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
		this.pictureEdit2.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("pictureEdit2.Properties.Appearance.Font");
		this.pictureEdit2.Properties.Appearance.Options.UseBackColor = true;
		this.pictureEdit2.Properties.Appearance.Options.UseFont = true;
		this.pictureEdit2.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.pictureEdit2.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
		resources.ApplyResources(this.btn_cleanLaminator, "btn_cleanLaminator");
		this.btn_cleanLaminator.Name = "btn_cleanLaminator";
		this.btn_cleanLaminator.Click += new System.EventHandler(btn_cleanLaminator_Click);
		this.labelControl3.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl3.Appearance.Font");
		this.labelControl3.Appearance.Options.UseFont = true;
		this.labelControl3.Appearance.Options.UseTextOptions = true;
		this.labelControl3.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.Word;
		this.labelControl3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
		this.labelControl3.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
		resources.ApplyResources(this.labelControl3, "labelControl3");
		this.labelControl3.Name = "labelControl3";
		resources.ApplyResources(this, "$this");
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(this.xtraTabControl_clean);
		base.Name = "CleanPrinter";
		((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.xtraTabControl_clean)).EndInit();
		this.xtraTabControl_clean.ResumeLayout(false);
		this.xtraTabPage_cardPath.ResumeLayout(false);
		this.xtraTabPage_cardPath.PerformLayout();
		this.xtraTabPage_filmRoller.ResumeLayout(false);
		this.xtraTabPage_filmRoller.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.pictureCleaningFilmRoller.Properties)).EndInit();
		this.xtraTabPage_laminator.ResumeLayout(false);
		this.xtraTabPage_laminator.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.pictureEdit2.Properties)).EndInit();
		base.ResumeLayout(false);
	}
}
