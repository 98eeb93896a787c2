/*
 * Exposes the product and vendor details as static read-only properties, each of which calls into
 * CnifLibX.ProjectBill with a fixed key on every read, so nothing is cached here and each read
 * repeats the lookup.
 */
using GalaSoft.MvvmLight;

namespace RenveLix.TextInfoResource
{
    public class CnifResource
    {
        public static string SoftwareName
        {
            get
            {
                // Every property here except Company passes a fixed Chinese text after its key.
                return CnifLibX.ProjectBill.GetMainInfo("SoftwareName", "AIO-BoxIO 配置软件");
            }
        }

        public static string Company
        {
            get
            {
                // Company is the only lookup in this class called with the key alone.
                return CnifLibX.ProjectBill.GetMainInfo("Company");
            }
        }

        public static string Description
        {
            get
            {
                // Description and ImagePath go through GetCharInfo, while all other properties use
                // GetMainInfo.
                return CnifLibX.ProjectBill.GetCharInfo("Description", "示例自动化有限公司是一家专业从事工业通讯产品研发，工业自动化控制系统设计、集成及技术服务的科技型企业。产品涵盖：协议转换器、智能分布式I/O、工业交换机、工业无线通讯模块、嵌入式模块、通讯附件等。");
            }
        }

        public static string Tel
        {
            get
            {
                return CnifLibX.ProjectBill.GetMainInfo("Tel", "400-0000-000");
            }
        }

        public static string Website
        {
            get
            {
                // The key "WebSite" differs in case from the property name, so trace this entry by
                // the key text rather than by the property name.
                return CnifLibX.ProjectBill.GetMainInfo("WebSite", "http://www.automation.example");
            }
        }

        public static string Fax
        {
            get
            {
                return CnifLibX.ProjectBill.GetMainInfo("Fax", "0000-0000000");
            }
        }

        public static string ZipCode
        {
            get
            {
                return CnifLibX.ProjectBill.GetMainInfo("ZipCode", "00000");
            }
        }

        public static string Email
        {
            get
            {
                return CnifLibX.ProjectBill.GetMainInfo("Email", "sales@automation.example");
            }
        }

        public static string Address
        {
            get
            {
                return CnifLibX.ProjectBill.GetMainInfo("Address", "示例省示例市高新区示例路1号");
            }
        }

        public static string ImagePath
        {
            get
            {
                // Unlike the other properties, ImagePath passes the marker text "Noset" instead of
                // display text as its second argument.
                return CnifLibX.ProjectBill.GetCharInfo("ImagePath", "Noset");
            }
        }
    }
}
