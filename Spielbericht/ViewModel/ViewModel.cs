/*
 * Builds a fixed menu tree at construction: one top-level "Menü" item whose only child, "Fenster",
 * holds six entries, among them both squads, the officials and sealing. PopulateData creates the
 * root and fills it through PopulateSubSubItems before adding it to MenuItems.
 */
using System.Collections.ObjectModel;
namespace Spielbericht.ViewModel{
    public class ViewModel
    {
        public ViewModel()
        {
           
            // MenuItems has to exist before PopulateData runs, because PopulateData adds the root
            // item to it.
            MenuItems = new ObservableCollection<Model>();
            PopulateData();
        }

        public ObservableCollection<Model> MenuItems { get; set; }
        /// <summary>
        /// Populates the ViewModel data - MenuItems
        /// </summary>
        private void PopulateData()
        {

            // Level 1
            var menuItem = new Model() { Header = "Menü" };

            // Populate sub menu items - SubItems
            PopulateSubSubItems(menuItem);

            // Add the menu to MenuItems.
            MenuItems.Add(menuItem);

        }

        private void PopulateSubSubItems(Model menu)
        {

            Model fenster = new Model() { Header = "Fenster" };
            Model heimkader = new Model() { Header = "Heimkader" };
            Model gastkader = new Model() { Header = "Gastkader" };
            Model offiziell = new Model() { Header = "Offizielle" };
            Model versiegeln = new Model() { Header = "Versiegeln" };
            Model neuesspiel = new Model() { Header = "Neues Spiel" };
            Model spiel = new Model() { Header = "Spiel" };
            // The order of these Add calls is the order the six entries appear under "Fenster".
            menu.SubItems.Add(fenster);
            fenster.SubItems.Add(heimkader);
            fenster.SubItems.Add(gastkader);
            fenster.SubItems.Add(offiziell);
            fenster.SubItems.Add(versiegeln);
            fenster.SubItems.Add(neuesspiel);
            fenster.SubItems.Add(spiel);
        }

    }

}
