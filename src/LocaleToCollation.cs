using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElmeLia
{
    //=========================================================================================
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LocaleToCollationItem : EntityBase<LocaleToCollationItem>
    {
        
        private string windowsLocaleField;
        
        private string sqlCollationField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("wl")]
        public string WindowsLocale
        {
            get
            {
                return this.windowsLocaleField;
            }
            set
            {
                this.windowsLocaleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("sc")]
        public string SqlCollation
        {
            get
            {
                return this.sqlCollationField;
            }
            set
            {
                this.sqlCollationField = value;
            }
        }

        //=========================================================================
        public LocaleToCollationItem()
        {
            windowsLocaleField = string.Empty;
            sqlCollationField = string.Empty;
        }
    }




    //=========================================================================================
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LocaleToCollation : EntityBase<LocaleToCollation>
    {
        private System.Collections.Generic.List<LocaleToCollationItem> itemsField;

        public LocaleToCollation()
        {
            itemsField = new List<LocaleToCollationItem>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable = false)]
        public System.Collections.Generic.List<LocaleToCollationItem> Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }
}
