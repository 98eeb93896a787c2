/*
 * Holds one module node for a tree view and supplies the label it shows. The label is built from
 * the Index and either the user's name or the ModuleType. Setting Index or DisplayName raises
 * change notices for both that property and NodeName, so a bound label refreshes. Through
 * IRenameable, a rename dialog reads and writes DisplayName, and every proposed name is accepted.
 */
using System;
using Microsoft.Win32;

using System.Xml.Serialization;
using CnifLibX;
using System.ComponentModel;

namespace RenveLix.ViewModel
{
    public class ModuleInfoTemp : BaseNodeViewModel, ICloneable, IRenameable
    {
        private int index;
        private string userDefineName;
        /// <summary>
        /// Set only by the constructor, so it survives renames and Index changes.
        /// </summary>
        private readonly uint moduleID;

        public ModuleInfoTemp(string displayName, uint moduleID)
        {
            this.Icon = "/Images/Module.png";
            this.moduleID = moduleID;
            this.DisplayName = displayName;
            FontSize = 13;
        }

        public bool IsAdded { get; set; } 

        public string Guid { get; set; } 

        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                RaisePropertyChanged(() => Index);
                RaisePropertyChanged(() => NodeName);
            }
        }

        public string DisplayName
        {
            get
            {
                return userDefineName;
            }
            set
            {
                userDefineName = value;
                RaisePropertyChanged(() => DisplayName);
                RaisePropertyChanged(() => NodeName);
            }
        }

        public override string NodeName
        {
            // Falls back to ModuleType when no name is set: Index 3 with a null DisplayName and
            // ModuleType "X" gives "3:X", while DisplayName "Pump" gives "3:Pump".
            get { return Index.ToString() + ":" + (string.IsNullOrEmpty(DisplayName) ? ModuleType : DisplayName); }
            set
            {
                // Writes the same field that DisplayName returns, but raises no notice for
                // DisplayName.
                userDefineName = value;
                RaisePropertyChanged(() => NodeName);
            }
        }

        public uint ModuleID
        {
            get { return moduleID; }
        }

        public string Description { get; set; }

        public string ModuleType { get; set; }

        public object Clone()
        {
            // A shallow copy, so the clone shares reference-typed members such as Icon and Guid
            // strings with the source.
            return this.MemberwiseClone();
        }

        public string GetCurrentName()
        {
            return DisplayName;
        }

        public void SetCurrentName(string newname)
        {
            DisplayName = newname;
        }

        public bool IsNameValid(string name)
        {
            // Returns true for any input, null and empty included.
            return true;
        }
    }
}
