/*
 * Supplies the main menu captions as static properties that each call
 * AIOStringInfo.GetStaticSource with a resource key on every read, all but MainMenuOption and
 * MainMenuConfig also passing a Chinese caption as second argument.
 */
namespace RenveLix.TextInfoResource
{
    public static class MainText
    {
        public static string MainMenuFile
        {
            get { return AIOStringInfo.GetStaticSource("MainMenuFile", "文件"); }
        }

        public static string MainMenu_Project
        {
            // Several keys differ from their property names, as "Main_Project" does here, so look
            // entries up by the key string and not by the property name.
            get { return AIOStringInfo.GetStaticSource("Main_Project", "工程"); }
        }

        public static string MainMenu_NewProject
        {
            get { return AIOStringInfo.GetStaticSource("New_Project", "新建工程"); }
        }

        public static string MainMenuSaveProject
        {
            // The Ctrl+S in this caption is only text; nothing in this class binds the shortcut.
            get { return AIOStringInfo.GetStaticSource("SaveProject", "全部保存(Ctrl+S)"); }
        }

        public static string MainMenuSaveAsProject
        {
            get { return AIOStringInfo.GetStaticSource("SaveAsProject", "工程另存为..."); }
        }

        public static string MainMenu_OpenProject
        {
            get { return AIOStringInfo.GetStaticSource("OpenProject", "打开工程"); }
        }

        public static string MainMenu_CloseProject
        {
            // The caption reads as deleting the project; ProjectsManager uses this property for
            // the menu entry that calls CloseProject, which takes every board offline and removes
            // the project from MainViewModel's ProjectList.
            get { return AIOStringInfo.GetStaticSource("MainMenuCloseProject", "删除工程"); }
        }

        public static string MainMenuExit
        {
            get { return AIOStringInfo.GetStaticSource("MainMenuExit", "退出程序"); }
        }

        public static string MainMenuEdit
        {
            get { return AIOStringInfo.GetStaticSource("MainMenuEdit", "编辑"); }
        }

        public static string MainMenu_EditAdd
        {
            get { return AIOStringInfo.GetStaticSource("MainMenu_EditAdd", "添加"); }
        }

        public static string MainMenu_EditAddModule
        {
            get { return AIOStringInfo.GetStaticSource("MainMenu_EditAddModule", "添加模块"); }
        }

        public static string MainMenuTool
        {
            get { return AIOStringInfo.GetStaticSource("MainMenuTool", "工具"); }
        }

        public static string MainMenu_UploadInfo
        {
            // The property speaks of uploading info while the key is "MainMenuUpdateModuleInfo";
            // ProjectsManager uses it for the entry that opens ModuleSearchWindow.
            get { return AIOStringInfo.GetStaticSource("MainMenuUpdateModuleInfo", "上传模块信息"); }
        }

        public static string MainMenuOnlineUpdate
        {
            get { return AIOStringInfo.GetStaticSource("MainMenuOnlineUpdate", "在线升级"); }
        }

        public static string MainMenuHelp
        {
            get { return AIOStringInfo.GetStaticSource("MainMenuHelp", "帮助"); }
        }

        public static string About
        {
            get { return AIOStringInfo.GetStaticSource("About", "关于"); }
        }

        public static string MainMenuHelpQuestion
        {
            get { return AIOStringInfo.GetStaticSource("MainMenuHelpQuestion", "使用帮助"); }
        }

        public static string MainMenuOption
        {
            // MainMenuOption and MainMenuConfig pass only a key, with no caption given in this
            // class.
            get { return AIOStringInfo.GetStaticSource("MainMenuOption"); }
        }

        public static string MainMenuConfig
        {
            get { return AIOStringInfo.GetStaticSource("MainMenuConfig"); }
        }
    }
}
