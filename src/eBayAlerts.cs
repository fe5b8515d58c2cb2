/*
 * Keeps a list of saved search alerts, stores it in alerts.bin beside the executable, and runs the
 * alerts one at a time through an eBayControl search. Each CheckAlerts call takes the caller's
 * lists, searches with the next alert in turn and advances a shared index, so repeated calls cycle
 * through the list. Items arrive through eBayControl's ItemsReceived event and are passed on one
 * by one as NewItemAlert. Reading the file goes through a binder that admits only the alert types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;


namespace LocalBay
{
   public class eBayAlerts
    {
 /// <summary>
 /// Raised once for each item the search control reports; with no handler attached the item is
 /// dropped.
 /// </summary>
 public event d_newItemAlert NewItemAlert;

        /// <summary>
        /// Starts empty, so without a saved file CurrentAlerts and SaveAlerts work on an empty
        /// list; LoadAlerts and CheckAlerts replace it with another list rather than copying into
        /// it.
        /// </summary>
        List<Alert> UserAlerts = new List<Alert>();
        List<string> UserSeenItemIds = new List<string>();
        eBayControl ec = new eBayControl();

        /// <summary>
        /// Index of the alert the next CheckAlerts call searches; it persists between calls.
        /// </summary>
        int LastAlertIndex = 0;

        public eBayAlerts()
        {
            LoadAlerts();
            ec.ItemsReceived += new eBayControl.d_RX(ec_AlertsReceived);
        }

        /// <summary>
        /// Returns the stored list itself, so a caller that changes it changes what SaveAlerts
        /// writes.
        /// </summary>
        public List<Alert> CurrentAlerts { get { return UserAlerts; } }

        void ec_AlertsReceived(eBayItem Item)
        {
            onNewItemAlert(Item);
        }

        public void CheckAlerts(List<Alert> Alerts, List<string> SeenItemIds)
        {
            UserAlerts = Alerts;
            UserSeenItemIds = SeenItemIds;

            // Wraps back to the first alert once every alert has had a turn, and also when the
            // list has shrunk since the last check. With no alerts there is nothing to search.
            if (LastAlertIndex >= UserAlerts.Count) LastAlertIndex = 0;
            if (UserAlerts.Count == 0) return;

            Alert alert = UserAlerts[LastAlertIndex];
            ec.Search(
                alert.Query,
                1,
                alert.Country,
                alert.PostalCode,
                alert.MaxDistance,
                1,
                alert.SortOrder,
                false,
                alert.CategoryID,
                alert.ListingType,
                alert.DescriptionSearch,
                true,
                Alerts.Count);

            // Advanced only after Search returns, so if Search throws, the same alert is tried on
            // the next call. With three alerts, calls search indexes 0, 1 and 2, then wrap to 0.
            LastAlertIndex++;
        }

        private void onNewItemAlert(eBayItem ea)
        {
            if (NewItemAlert != null) NewItemAlert(ea);
        }

        public void SaveAlerts()
        {
            BinaryFormatter bin = new BinaryFormatter();
            // FileMode.Create replaces any existing file, so each save rewrites the whole list.
            FileStream fs = new FileStream(
                Application.StartupPath + "\\alerts.bin",
                FileMode.Create);
            bin.Serialize(fs, UserAlerts);
            fs.Close();
        }

        public void LoadAlerts()
        {
            // A missing file leaves the current list as it is.
            if (!File.Exists(Application.StartupPath + "\\alerts.bin")) return;

            BinaryFormatter bin = new BinaryFormatter();
            bin.Binder = new AlertBinder();
            FileStream fs = new FileStream(
                Application.StartupPath + "\\alerts.bin",
                FileMode.Open);
            try
            {
                // A type outside the binder's list makes this throw; the finally block still
                // closes the file, and the exception reaches the caller, including the
                // constructor.
                UserAlerts = (List<Alert>)bin.Deserialize(fs);
            }
            finally
            {
                fs.Close();
            }
        }

        public delegate void d_newItemAlert(eBayItem Item);

        // Only the types that make up a saved alert list may be read back from the file.
        sealed class AlertBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType returns null for a name it cannot resolve, which matches none of
                // the allowed types and is rejected as well.
                Type t = Type.GetType(typeName + ", " + assemblyName);
                if (t == typeof(List<Alert>) || t == typeof(Alert) || t == typeof(Alert[])
                    || t == typeof(eBayControl.ListingType) || t == typeof(eBayControl.eBaySortOrder))
                    return t;

                throw new SerializationException("Unexpected type in alerts file: " + typeName);
            }
        }
    }

    /// <summary>
    /// Required by BinaryFormatter, which stores these fields by name and type, so renaming or
    /// retyping them affects reading files already saved.
    /// </summary>
    [Serializable]
    public class Alert
    {
        public string Query;
        public string Country;
        public string PostalCode;
        public int MaxDistance;
        public int CategoryID;
        public string CategoryName;
        public eBayControl.ListingType ListingType;
        public bool DescriptionSearch;
        public eBayControl.eBaySortOrder SortOrder;

        public override string ToString()
        {
            // Example: Query "bike", CategoryID 0, PostalCode "12345" and MaxDistance 10 give
            // "bike, 12345, 10 miles", followed by the sort order and listing type names. An empty
            // PostalCode is still appended; only null skips that part.
            string s = Query;
            if (CategoryID != 0) s += " cat: " + CategoryName;
            if (PostalCode != null) s += ", " + PostalCode + ", " + MaxDistance + " miles";

            if (DescriptionSearch) s += ", description";

            s += ", " + Enum.GetName(typeof(eBayControl.eBaySortOrder), SortOrder);
            s += ", " + Enum.GetName(typeof(eBayControl.ListingType), ListingType);
            return s;
        }
    }
}
