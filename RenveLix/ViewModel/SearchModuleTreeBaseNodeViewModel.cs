/*
 * Builds a search result tree node from one module read from the box and gives it a name. Slot 0
 * is looked up in the profile as a device access point and every other slot as a module, by its
 * parsed ID; the name read from the device wins, then the profile text of a matched entry, then a
 * hex fallback.
 */
using RenveLix.GSDModel;
using BoxPconn.Model;
using BoxPconn.Tools;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows;

namespace RenveLix.ViewModel
{
    public class SearchModuleTreeBaseNodeViewModel : BaseNodeViewModel<SearchModuleTreeBaseNodeViewModel>
    {
        private OnlineModuleInfo searchModuleInfo;
        private ISO15745Profile _profile;
        private uint _moduleID;

        public OnlineModuleInfo SearchModuleInfo 
        { 
            get { return searchModuleInfo; }
            private set { searchModuleInfo = value; }
        }
        public SearchModuleTreeBaseNodeViewModel(OnlineModuleInfo searchModuleInfo, ISO15745Profile profile)
        {
            this.searchModuleInfo = searchModuleInfo;
            this._profile = profile;
            // Convert.ToUInt32 with base 16 accepts the 0x prefix that OnlineModuleInfo adds, so
            // 0x1A2B parses to 6699.
            this._moduleID = Convert.ToUInt32(searchModuleInfo.ModuleID, 16);
            ModuleInfo moduleInfo;
            if (searchModuleInfo.SlotNum == 0)
            {
                var deviceAccessModule = _profile.FindDeviceAccessPointItem(Convert.ToUInt32(SearchModuleInfo.ModuleID, 16));
                moduleInfo = deviceAccessModule?.ModuleInfo;
            }
            else
            {
                var gSDModule = _profile.FindModuleItem(Convert.ToUInt32(SearchModuleInfo.ModuleID, 16));
                moduleInfo = gSDModule?.ModuleInfo;
            }
            // The property pattern is a null check: a lookup that found nothing leaves moduleInfo
            // null and sends the node to the fallback name.
            if(moduleInfo is { })
            {
                var defaultName = _profile.GetTextByTextID(moduleInfo.Name.TextId);
                NodeName = string.IsNullOrEmpty(searchModuleInfo.DeviceName) ? defaultName : searchModuleInfo.DeviceName;
            }
            else
            {
                NodeName = string.IsNullOrEmpty(searchModuleInfo.DeviceName) ? "0x" + SearchModuleInfo.SlotNum.ToString("X8") : searchModuleInfo.DeviceName;
            }
        }
    }
}
