/*
 * Opens a .pac file through BrawlLib's NodeFactory, picks a moveset node based on the root node's
 * name, and wraps it in a Moveset that becomes the window's DataContext, its "Moveset" resource
 * and RawPresenter's data. For common3 and ItmCommonParam files, a selector lists child nodes, and
 * choosing one rebuilds the Moveset from that node's first child. Other files are loaded from the
 * path itself. Each successful open moves the path to the front of the saved recent-files list,
 * which holds at most five entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Deployment.Application;
using OpenSALib;
using Microsoft.Win32;
using BrawlLib.SSBB.ResourceNodes;
using OpenSA2.Properties;

namespace OpenSA2
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Root of the last opened file; IFToggle goes back to its child 6 when unchecked.
        /// </summary>
        private ResourceNode node;

        public MainWindow()
        {
            InitializeComponent();
            // Skipped in the designer so deployment and settings are not read at design time.
            if(!DesignerProperties.GetIsInDesignMode(this))
            {
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    ApplicationDeployment appDeployment = ApplicationDeployment.CurrentDeployment;
                    Title = Title + " " + appDeployment.CurrentVersion.ToString();
                }
                else
                    Title = Title + " (Unpublished Build) " + Assembly.GetExecutingAssembly().GetName().Version;
                // The menu is bound to the saved collection itself, so OpenFile's edits to that
                // collection show up in the menu.
                RecentFileMenu.ItemsSource = Settings.Default.RecentFiles;
                MainTabs.IsEnabled = false;
            }
        }

        private void OpenFileDialog(object sender, RoutedEventArgs e)
        {
            Util.loadData();
            OpenFileDialog d = new OpenFileDialog();
            d.Filter = "FitCharacter.pac; Fighter.pac; common3.pac; *.Param.pac(ItmCommonParam,AT,Pokemon) " +
                        "|Fit*.pac;Fighter.pac;common3*.pac;*Param.pac";
            d.Multiselect = false;
            d.RestoreDirectory = true;
            // Cancelling leaves the currently loaded file untouched.
            if(!d.ShowDialog().Value)
            {
                return;
            }
            OpenFile(d.FileName);
        }

        void UnloadFile()
        {
            // Clears every binding so that a failed open leaves no half-loaded moveset on screen.
            DataContext = null;
            Movesetselector.ItemsSource = null;
            IFToggle.IsEnabled = false;
            MainTabs.IsEnabled = false;
        }

        void OpenFile(String filename)
        {
            try
            {
                // Any exception in this block, including one from the fixed child indices below,
                // is handled by the catch.
                node = NodeFactory.FromFile(null, filename);
                if (node.Name.StartsWith("common3"))
                {
                    // common3: child 4 fills the selector and the first child of child 6 is the
                    // default moveset.
                    Movesetselector.ItemsSource = node.Children[4].Children;
                    IFToggle.IsEnabled = true;
                    setMoveset(new Moveset(node.Children[6].Children[0]));
                }
                else if (node.Name.StartsWith("ItmCommonParam"))
                {
                    // ItmCommonParam: every child is selectable, and the first child's first child
                    // opens by default.
                    Movesetselector.ItemsSource = node.Children;
                    Movesetselector.IsEnabled = true;
                    setMoveset(new Moveset(node.Children[0].Children[0]));
                }
                else
                {
                    Movesetselector.ItemsSource = null;
                    IFToggle.IsEnabled = false;
                    // For any other root name, the Moveset is built from the path rather than from
                    // the node.
                    setMoveset(new Moveset(filename));
                }
                //Set recent files source
                if (Settings.Default.RecentFiles.Contains(filename))
                    Settings.Default.RecentFiles.Remove(filename);
                // Removing the path first keeps it from appearing twice. With the list
                // [A,B,C,D,E], opening C gives [C,A,B,D,E]; opening a new file F gives
                // [F,A,B,C,D,E], and then E is dropped.
                Settings.Default.RecentFiles.Insert(0, filename);
                //Give it a maximum of 5 files
                if (Settings.Default.RecentFiles.Count > 5)
                {
                    Settings.Default.RecentFiles.RemoveAt(Settings.Default.RecentFiles.Count - 1);
                }
                // Settings are saved only when the open succeeds.
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                UnloadFile();
                MessageBox.Show("Could not open " + filename + "\n" + e.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        void setMoveset(Moveset m)
        {
            DataContext = m;
            Resources["Moveset"] = m;
            RawPresenter.m = m;
            // TabItem_GotFocus later resets this value from the DataContext's SubactionFlags.
            RawPresenter.currentAnimations = m.SubactionFlags;

            MainTabs.IsEnabled = true;
            //Only enable ArticleTab if Moveset has articles
            ArticleTab.IsEnabled = m.Articles.Count != 0;
        }

        private void TabItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // Assumes the DataContext holds a Moveset, which setMoveset guarantees once a file is
            // loaded.
            RawPresenter.currentAnimations = (DataContext as Moveset).SubactionFlags;
        }

        private void Movesetselector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ResourceNode selected = Movesetselector.SelectedValue as ResourceNode;
            if (selected == null)
                return;
            // Each selector item is a node whose first child is the moveset root.
            setMoveset(new Moveset(selected.Children[0]));
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            Util.loadData();
            // The recent-file menu headers are the stored file paths.
            OpenFile((sender as MenuItem).Header as String);
        }

        private void IFToggle_Checked(object sender, RoutedEventArgs e)
        {
            // When checked, the selector's node is used; otherwise the window falls back to the
            // common3 default moveset.
            if (IFToggle.IsChecked.Value)
            {
                ResourceNode selected = Movesetselector.SelectedValue as ResourceNode;
                if (selected == null)
                    return;
                setMoveset(new Moveset(selected.Children[0]));
            }
            else
                setMoveset(new Moveset(node.Children[6].Children[0]));
        }
    }
}
