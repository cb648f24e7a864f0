/*
 * Drop-down style filter panel: a clear-filter button docked above a checked list, both handed out
 * through read-only properties so the owning code can fill the list and react to checks and
 * clicks. The ItemCheck and Click handlers switch the button's Enabled state as items are checked
 * and unchecked. The panel starts hidden and handles every key itself instead of letting the
 * parent form preprocess it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dorrero.InsightII.EventLogControls.Components
{
    internal class FilterControl : UserControl
    {
        private IContainer components;
        private Button btnClearFilter;
        private CheckedListBox filterListBox;

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnClearFilter = new System.Windows.Forms.Button();
            this.filterListBox = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // btnClearFilter
            // 
            this.btnClearFilter.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnClearFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnClearFilter.Location = new System.Drawing.Point(0, 0);
            this.btnClearFilter.Name = "btnClearFilter";
            this.btnClearFilter.Size = new System.Drawing.Size(117, 24);
            this.btnClearFilter.TabIndex = 0;
            this.btnClearFilter.Text = "(Clear Filter)";
            this.btnClearFilter.UseVisualStyleBackColor = false;
            this.btnClearFilter.Click += new System.EventHandler(this.BtnClearFilter_Click);
            // 
            // filterListBox
            // 
            this.filterListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filterListBox.FormattingEnabled = true;
            this.filterListBox.Location = new System.Drawing.Point(0, 24);
            this.filterListBox.Name = "filterListBox";
            this.filterListBox.Size = new System.Drawing.Size(117, 109);
            this.filterListBox.TabIndex = 1;
            this.filterListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.FilterListBox_ItemCheck);
            // 
            // FilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.filterListBox);
            this.Controls.Add(this.btnClearFilter);
            this.Name = "FilterControl";
            this.Size = new System.Drawing.Size(117, 134);
            this.ResumeLayout(false);

        }

        public FilterControl()
        {
            this.InitializeComponent();
            // Starts hidden. With nothing checked yet, the next lines leave the clear button
            // disabled.
            this.Visible = false;
            this.BorderStyle = BorderStyle.FixedSingle;            
            this.TabStop = false;
            this.btnClearFilter.Enabled = this.filterListBox.CheckedItems.Count > 0;
        }

        /// <summary>
        /// Claiming every key as an input key keeps arrows, Tab and Enter going to this control
        /// instead of being used for dialog navigation.
        /// </summary>
        protected override Boolean IsInputKey(Keys keyData)
        {
            return true;
        }

        /// <summary>
        /// Skips the base routing that first offers the message to the parent's ProcessKeyPreview,
        /// and raises this control's key events directly.
        /// </summary>
        protected override Boolean ProcessKeyMessage(ref Message m)
        {
            return ProcessKeyEventArgs(ref m);
        }

        private void FilterListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            Boolean newCheckValue = (e.NewValue == CheckState.Checked);
            if (newCheckValue == true)
            {
                if (this.btnClearFilter.Enabled == false)
                {
                    this.btnClearFilter.Enabled = true;
                }
            }
            else
            {
                // ItemCheck fires before the new state is applied, so CheckedItems still includes
                // the item being unchecked. A count of 1 here means the last checked item is being
                // turned off.
                if ((filterListBox.CheckedItems.Count == 1) && (e.NewValue == CheckState.Unchecked))
                {
                    this.btnClearFilter.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Only disables the button and leaves the checked items unchanged. A click with nothing
        /// checked does nothing.
        /// </summary>
        private void BtnClearFilter_Click(object sender, EventArgs e)
        {
            if (filterListBox.CheckedItems.Count == 0)
            {
                return;
            }
            this.btnClearFilter.Enabled = false;
        }

        public CheckedListBox FilterCheckListBox
        {
            get { return this.filterListBox; }
        }

        public Button ClearFilterButton
        {
            get { return this.btnClearFilter; }
        }


    }
}
