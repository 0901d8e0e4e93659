/*
 * Holds one selectable item with title, image URL, id, colour and selection flags; no code here
 * raises PropertyChanged, leaving that to the imported PropertyChanged library.
 */
using PropertyChanged;
using System.ComponentModel;

namespace Synelin.Data.Base
{
    public class SelectItemModel : INotifyPropertyChanged
    {
        public string Title { get; set; }

        public string ImageUrl { get; set; }

        public int id { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Not tied to IsSelected or IsNoSelected; any combination of the three flags can be set.
        /// </summary>
        public bool IsYesSelected { get; set; }

        public bool IsNoSelected { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public string BGColor { get; set; }


    }
}
