using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Combo box whose drop-down is a checked list; the text shows the checked items joined by
    /// ValueSeparator, or the "all" caption when none is checked.
    /// </summary>
    class CheckedComboBox : ComboBox
    {
        private const int MaxVisibleItems = 8;

        private readonly CheckedListBox _list;
        private readonly ToolStripControlHost _host;
        private readonly ToolStripDropDown _dropDown;

        public CheckedComboBox()
        {
            _list = new CheckedListBox
            {
                BorderStyle = BorderStyle.None,
                IntegralHeight = false
            };
            _list.ItemCheck += List_ItemCheck;

            _host = new ToolStripControlHost(_list)
            {
                AutoSize = false,
                Margin = Padding.Empty,
                Padding = Padding.Empty
            };
            _dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            _dropDown.Items.Add(_host);
        }

        [System.ComponentModel.Category("CheckedComboBox")]
        [System.ComponentModel.DefaultValue(false)]
        public bool CheckOnClick
        {
            get => _list.CheckOnClick;
            set => _list.CheckOnClick = value;
        }

        [System.ComponentModel.Category("CheckedComboBox")]
        [System.ComponentModel.DefaultValue(", ")]
        public string ValueSeparator { get; set; } = ", ";

        /// <summary>
        /// The items live in the checked list, so clearing them also clears their checks.
        /// </summary>
        public new CheckedListBox.ObjectCollection Items => _list.Items;

        public CheckedListBox.CheckedItemCollection CheckedItems => _list.CheckedItems;

        protected override void OnDisplayMemberChanged(EventArgs e)
        {
            base.OnDisplayMemberChanged(e);
            _list.DisplayMember = DisplayMember;
        }

        /// <summary>
        /// The combo box's own list is kept empty; the checked list opens under it instead.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);

            _list.Font = Font;
            var rows = Math.Max(1, Math.Min(_list.Items.Count, MaxVisibleItems));
            _host.Size = new Size(Width, (_list.ItemHeight * rows) + 4);
            _dropDown.Show(this, 0, Height);
            _list.Focus();
        }

        /// <summary>
        /// ItemCheck comes before the item's state changes, so the new state is taken from the
        /// event for the item being changed.
        /// </summary>
        private void List_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            var names = new List<string>();
            for (var i = 0; i < _list.Items.Count; i++)
            {
                var isChecked = i == e.Index ? e.NewValue == CheckState.Checked : _list.GetItemChecked(i);
                if (isChecked)
                {
                    names.Add(_list.GetItemText(_list.Items[i]));
                }
            }

            Text = names.Count == 0
                ? UIStrings.Instance.COMBO_FILTER_ALL_DISPLAYNAME
                : string.Join(ValueSeparator, names);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dropDown.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
