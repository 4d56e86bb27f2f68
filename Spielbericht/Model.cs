/*
 * A tree node with a header text and child nodes of its own type; the constructor gives every node
 * an empty observable child list, so SubItems starts out non-null.
 */
using System.Collections.ObjectModel;

namespace Spielbericht
{
        public class Model
        {
            public Model()
            {
                SubItems = new ObservableCollection<Model>();
            }
            public string Header
            {
                get;
                set;
            }

            public ObservableCollection<Model> SubItems
            {
                get;
                set;
            }
        }
}
