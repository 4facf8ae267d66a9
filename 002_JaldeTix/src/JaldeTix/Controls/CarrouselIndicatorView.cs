/*
 * Event arguments carrying one selected index, which is fixed at construction because its setter
 * is private.
 */
using System;
namespace JaldeTix.Controls
{
    public class SelectedIndexChangedEventArgs 
        : EventArgs
    {
        public int SelectedIndex { get; private set; }
        public SelectedIndexChangedEventArgs(int selectedIndex)
        {  
            SelectedIndex = selectedIndex; 
        }
    }
}
