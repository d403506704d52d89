namespace ZennoNix.Catalog.XMLModel {
    #pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class CompleteAdvancedTournamentQC {
        
        private int completeForMoneyField;
        
        private bool completeForMoneyFieldSpecified;

        private string descriptionField;
        
        private int countField;
        
        private string idField;
        
        public CompleteAdvancedTournamentQC() {
            this.idField = "CompleteAdvancedTournamentQC";
        }
        
        public int CompleteForMoney {
            get {
                return this.completeForMoneyField;
            }
            set {
                this.completeForMoneyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompleteForMoneySpecified {
            get {
                return this.completeForMoneyFieldSpecified;
            }
            set {
                this.completeForMoneyFieldSpecified = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class WinAdvancedTournamentQC {
        
        private int completeForMoneyField;
        
        private bool completeForMoneyFieldSpecified;

        private string descriptionField;
        
        private int countField;
        
        private string idField;
        
        public WinAdvancedTournamentQC() {
            this.idField = "WinAdvancedTournamentQC";
        }
        
        public int CompleteForMoney {
            get {
                return this.completeForMoneyField;
            }
            set {
                this.completeForMoneyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompleteForMoneySpecified {
            get {
                return this.completeForMoneyFieldSpecified;
            }
            set {
                this.completeForMoneyFieldSpecified = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    #pragma warning restore 1591
}
