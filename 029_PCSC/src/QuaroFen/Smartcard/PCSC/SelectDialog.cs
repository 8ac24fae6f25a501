/*
 * Shows a fixed-size dialog that lists PC/SC reader names from PCSC.GetReaderNameList, sorted
 * alphabetically, and records the one chosen when an OK-result button is clicked. An options panel
 * becomes visible and the form grows to its maximum size; its radio buttons query the list again
 * for readers with cards or for all readers. The Defaults button hides the panel again and shrinks
 * the form to its minimum size. SelectedReader stays null until a Select click copies the combo
 * box selection.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// The SelectDialog displays a dialog that allows the user to select a PC/SC reader name from a list.
	/// </summary>
	public class SelectDialog : Form
	{
		/// <summary>
		/// Creates and initializes a new SelectDialog object.<br></br>
		/// </summary>
		public SelectDialog()
		{
			InitializeComponent();
			this.SuspendLayout();
			readerSelectButton.Select();
			// Fills the list using the stored mode, which before any radio click is the field's
			// default value.
			EnumerateReaders(readerEnumerationMode);
			// Starts at the minimum height so the hidden options area is cropped out of view.
			this.Size = this.MinimumSize;
			this.ResumeLayout();
			this.PerformLayout();
		}
		
		/// <summary>
		/// The name of the reader selected in the dialog.
		/// </summary>
		/// <returns>
		/// Null if no reader is selected. Otherwise, it returns the name of the selected PC/SC reader.
		/// </returns>
		public string SelectedReader
		{
			get { return _selectedReaderName; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.readerList = new ComboBox();
			this.readerSelectButton = new Button();
			this.cancelButton = new Button();
			this.label1 = new Label();
			this.readerOptionsButton = new Button();
			this.readerOptions = new GroupBox();
			this.allReadersButton = new RadioButton();
			this.readerWithCardsButton = new RadioButton();
			this.readerOptionsPanel = new Panel();
			this.refreshReadersButton = new Button();
			this.hideOptionsButton = new Button();
			this.defaultsButton = new Button();
			this.readerOptions.SuspendLayout();
			this.readerOptionsPanel.SuspendLayout();
			this.SuspendLayout();
			
			// 
			// readerList
			//
			this.readerList.DropDownStyle = ComboBoxStyle.DropDownList;
			this.readerList.ImeMode = ImeMode.NoControl;
			this.readerList.Location = new System.Drawing.Point(88, 8);
			this.readerList.Name = "readerList";
			this.readerList.Size = new System.Drawing.Size(320, 21);
			this.readerList.TabIndex = 2;
			
			// 
			// readerSelectButton
			//
			this.readerSelectButton.DialogResult = DialogResult.OK;
			this.readerSelectButton.FlatStyle = FlatStyle.System;
			this.readerSelectButton.Location = new System.Drawing.Point(272, 40);
			this.readerSelectButton.Name = "readerSelectButton";
			this.readerSelectButton.Size = new System.Drawing.Size(62, 20);
			this.readerSelectButton.TabIndex = 4;
			this.readerSelectButton.Text = "Select";
			this.readerSelectButton.Click += new System.EventHandler(this.readerSelectButton_Click);
			
			// 
			// cancelButton
			//
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.FlatStyle = FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(344, 40);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(63, 20);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			
			// 
			// label1
			//
			this.label1.FlatStyle = FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(73, 14);
			this.label1.TabIndex = 1;
			this.label1.Text = "Select Reader:";
			
			// 
			// readerOptionsButton
			//
			this.readerOptionsButton.FlatStyle = FlatStyle.System;
			this.readerOptionsButton.Location = new System.Drawing.Point(8, 40);
			this.readerOptionsButton.Name = "readerOptionsButton";
			this.readerOptionsButton.Size = new System.Drawing.Size(64, 20);
			this.readerOptionsButton.TabIndex = 3;
			this.readerOptionsButton.Text = "Options >>";
			this.readerOptionsButton.Click += new System.EventHandler(this.readerOptionsButton_Click);
			
			// 
			// readerOptions
			//
			this.readerOptions.Controls.Add(this.allReadersButton);
			this.readerOptions.Controls.Add(this.readerWithCardsButton);
			this.readerOptions.FlatStyle = FlatStyle.System;
			this.readerOptions.Location = new System.Drawing.Point(8, 8);
			this.readerOptions.Name = "readerOptions";
			this.readerOptions.Size = new System.Drawing.Size(391, 47);
			this.readerOptions.TabIndex = 13;
			this.readerOptions.TabStop = false;
			this.readerOptions.Text = "Reader options";
			
			// 
			// allReadersButton
			//
			this.allReadersButton.FlatStyle = FlatStyle.System;
			this.allReadersButton.Location = new System.Drawing.Point(175, 16);
			this.allReadersButton.Name = "allReadersButton";
			this.allReadersButton.Size = new System.Drawing.Size(120, 24);
			this.allReadersButton.TabIndex = 7;
			this.allReadersButton.Text = "Include all readers";
			this.allReadersButton.Click += new System.EventHandler(this.allReadersButton_Click);
			
			// 
			// readerWithCardsButton
			//
			this.readerWithCardsButton.Checked = true;
			this.readerWithCardsButton.FlatStyle = FlatStyle.System;
			this.readerWithCardsButton.Location = new System.Drawing.Point(72, 16);
			this.readerWithCardsButton.Name = "readerWithCardsButton";
			this.readerWithCardsButton.Size = new System.Drawing.Size(48, 24);
			this.readerWithCardsButton.TabIndex = 6;
			this.readerWithCardsButton.TabStop = true;
			this.readerWithCardsButton.Text = "smart";
			this.readerWithCardsButton.Click += new System.EventHandler(this.smartButton_Click);
			
			// 
			// readerOptionsPanel
			//
			this.readerOptionsPanel.Controls.Add(this.readerOptions);
			this.readerOptionsPanel.Location = new System.Drawing.Point(8, 32);
			this.readerOptionsPanel.Name = "readerOptionsPanel";
			this.readerOptionsPanel.Size = new System.Drawing.Size(400, 56);
			this.readerOptionsPanel.TabIndex = 16;
			this.readerOptionsPanel.Visible = false;
			
			// 
			// refreshReadersButton
			//
			this.refreshReadersButton.DialogResult = DialogResult.OK;
			this.refreshReadersButton.FlatStyle = FlatStyle.System;
			this.refreshReadersButton.Location = new System.Drawing.Point(272, 94);
			this.refreshReadersButton.Name = "refreshReadersButton";
			this.refreshReadersButton.Size = new System.Drawing.Size(62, 20);
			this.refreshReadersButton.TabIndex = 15;
			this.refreshReadersButton.Text = "Select";
			this.refreshReadersButton.Click += new System.EventHandler(this.refreshReadersButton_Click);
			
			// 
			// hideOptionsButton
			//
			this.hideOptionsButton.DialogResult = DialogResult.Cancel;
			this.hideOptionsButton.FlatStyle = FlatStyle.System;
			this.hideOptionsButton.Location = new System.Drawing.Point(344, 94);
			this.hideOptionsButton.Name = "hideOptionsButton";
			this.hideOptionsButton.Size = new System.Drawing.Size(63, 20);
			this.hideOptionsButton.TabIndex = 16;
			this.hideOptionsButton.Text = "Cancel";
			
			// 
			// defaultsButton
			//
			this.defaultsButton.FlatStyle = FlatStyle.System;
			this.defaultsButton.Location = new System.Drawing.Point(26, 94);
			this.defaultsButton.Name = "defaultsButton";
			this.defaultsButton.Size = new System.Drawing.Size(72, 20);
			this.defaultsButton.TabIndex = 14;
			this.defaultsButton.Text = "Defaults";
			this.defaultsButton.Click += new System.EventHandler(this.defaultsButton_Click);
			
			// 
			// SelectDialog
			//
			this.ClientSize = new System.Drawing.Size(424, 118);
			this.Controls.Add(this.readerOptionsButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.readerSelectButton);
			this.Controls.Add(this.readerList);
			this.Controls.Add(this.defaultsButton);
			this.Controls.Add(this.refreshReadersButton);
			this.Controls.Add(this.hideOptionsButton);
			this.Controls.Add(this.readerOptionsPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(430, 150);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(430, 95);
			this.Name = "SelectDialog";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Reader Selection";
			this.readerOptions.ResumeLayout(false);
			this.readerOptionsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		private void readerSelectButton_Click(object sender, EventArgs e)
		{
			// Runs before the form closes through DialogResult.OK, so SelectedReader is set when
			// ShowDialog returns.
			_selectedReaderName = (string) readerList.SelectedItem;
		}

		private void refreshReadersButton_Click(object sender, EventArgs e)
		{
			readerSelectButton_Click(sender, e);
		}

		private void readerOptionsButton_Click(object sender, EventArgs e)
		{
			this.SuspendLayout();
			readerSelectButton.Visible = false;
			cancelButton.Visible = false;
			readerOptionsButton.Visible = false;
			readerOptionsPanel.Visible = true;
			defaultsButton.Select();
			// Grows the form to its maximum height so the options panel and the buttons below it
			// are in view.
			this.Size = this.MaximumSize;
			this.ResumeLayout();
			this.PerformLayout();
		}

		private void defaultsButton_Click(object sender, EventArgs e)
		{
			this.SuspendLayout();
			readerSelectButton.Visible = true;
			cancelButton.Visible = true;
			readerOptionsButton.Visible = true;
			readerOptionsPanel.Visible = false;
			readerOptionsButton.Select();
			this.Size = this.MinimumSize;
			this.ResumeLayout();			
		}

		private void smartButton_Click(object sender, EventArgs e)
		{
			EnumerateReaders(ReaderEnumerationMode.ReadersWithCards);
		}

		private void allReadersButton_Click(object sender, EventArgs e)
		{
			EnumerateReaders(ReaderEnumerationMode.AllReaders);
		}

		private void EnumerateReaders(ReaderEnumerationMode mode)
		{
			this.SuspendLayout();
            readerList.Items.Clear();
            readerNames = PCSC.GetReaderNameList(mode);
			// A null or empty result shows placeholder text and disables both select buttons, so
			// the placeholder can't be returned as a reader name.
			if ((readerNames == null) || (readerNames.Count == 0))
			{
                readerSelectButton.Enabled = false;
                refreshReadersButton.Enabled = false;
                readerList.Items.Add("No Reader Found...");
                readerList.Enabled = false;
            }
			else
			{
                readerNames.Sort();
                readerList.Items.AddRange(readerNames.ToArray());
                readerList.Enabled = true;
                readerSelectButton.Enabled = true;
                refreshReadersButton.Enabled = true;
            }
            readerEnumerationMode = mode;
			// The list was just cleared, so nothing is selected here and the first entry, either
			// the placeholder or the alphabetically first reader, becomes selected.
			if (readerList.SelectedIndex < 0)
				readerList.SelectedIndex = 0;
			this.ResumeLayout();
		}
		
		~SelectDialog()
		{
		}
		
		#region Private Members
		private Button readerSelectButton;
		private Button cancelButton;
		private ComboBox readerList;
		private Label label1;
		private System.ComponentModel.Container components;
		private RadioButton allReadersButton;
		private RadioButton readerWithCardsButton;
		private Panel readerOptionsPanel;
		private Button defaultsButton;
		private Button refreshReadersButton;
		private Button hideOptionsButton;
		private Button readerOptionsButton;
		private GroupBox readerOptions;
		/// <summary>
		/// Names from the last reader query, sorted in place before they are shown.
		/// </summary>
		private List<String> readerNames;
		private ReaderEnumerationMode readerEnumerationMode;
		private string _selectedReaderName;
		#endregion
	}
}
