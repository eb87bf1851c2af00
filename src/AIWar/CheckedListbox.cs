/*
 * A scrollable flow panel that works as a checklist: each added string becomes an auto-sized
 * CheckBox child, and every box's CheckedChanged is forwarded through ItemCheck with the box
 * itself as sender. Items are addressed by their index among the panel's child controls, which
 * IndexFromPoint, SetItemChecked and GetCheckedItems all share. A custom enabled flag is applied
 * both to existing boxes and to boxes added later.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AIWar
{
    public class CheckedListbox : FlowLayoutPanel
    {
        private bool isEnabledCustom = true;

        public event EventHandler ItemCheck;

        public CheckedListbox()
        {
            this.AutoScroll = true;
            this.Padding = new Padding( 0 );
        }

        /// <summary>
        /// Returns the index of the first child whose bounds contain p, or -1 if none does; p must
        /// be in this panel's client coordinates, as the child Bounds are.
        /// </summary>
        public int IndexFromPoint( System.Drawing.Point p )
        {
            for ( int i = 0; i < this.Controls.Count; i++ )
            {
                if ( this.Controls[i].Bounds.Contains( p ) )
                    return i;
            }

            return -1;
        }

        public void AddItemRange( string[] Range )
        {
            foreach ( string s in Range )
                AddItem( s );
        }

        public void AddItem( string Item )
        {
            // Padding is forced back to zero before each add, which undoes any change made from
            // outside.
            if ( this.Padding.All != 0 )
                this.Padding = new Padding( 0 );

            CheckBox cb = new CheckBox();
            cb.Text = Item;
            cb.AutoSize = true;
            cb.Padding = new Padding( -2 );
            cb.Margin = new Padding( 0 );
            // Boxes added while the list is disabled start out disabled.
            cb.Enabled = isEnabledCustom;
            cb.CheckedChanged += new EventHandler( cb_CheckedChanged );
            this.Controls.Add( cb );
            // This is subscribed after Controls.Add, so the add itself does not trigger the unhook
            // below.
            cb.ParentChanged += new EventHandler( cb_ParentChanged );
        }

        /// <summary>
        /// On any later removal or reparenting, the box stops forwarding its changes to ItemCheck.
        /// </summary>
        private void cb_ParentChanged( object sender, EventArgs e )
        {
            CheckBox cb = (CheckBox)sender;
            cb.CheckedChanged -= new EventHandler( cb_CheckedChanged );
            cb.ParentChanged -= new EventHandler( cb_ParentChanged );
        }

        private void cb_CheckedChanged( object sender, EventArgs e )
        {
            if ( ItemCheck != null )
                ItemCheck( sender, e );
        }

        public List<CheckBox> GetCheckedItems()
        {
            System.Collections.Generic.List<CheckBox> checkedItems = new System.Collections.Generic.List<CheckBox>();

            // Every child is cast to CheckBox, so this relies on the panel holding only boxes made
            // by AddItem.
            foreach ( CheckBox cb in this.Controls )
            {
                if ( cb.Checked )
                    checkedItems.Add( cb );
            }

            return checkedItems;
        }

        public void SetItemChecked( int Index, bool Checked )
        {
            // Out-of-range indexes are ignored, and an actual change of state raises ItemCheck
            // through CheckedChanged.
            if ( Index >= 0 && Index < this.Controls.Count )
            {
                ((CheckBox)this.Controls[Index]).Checked = Checked;
            }
        }

        /// <summary>
        /// This hides Control.Enabled rather than overriding it: only the child boxes are toggled,
        /// and calls through a Control reference reach the base property instead.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return isEnabledCustom;
            }
            set
            {
                foreach ( Control c in this.Controls )
                {
                    c.Enabled = value;
                }
                isEnabledCustom = value;
            }
        }


    }
}
