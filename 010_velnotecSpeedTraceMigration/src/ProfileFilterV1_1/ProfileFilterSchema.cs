using System.Xml.Serialization;
namespace velnotec.SpeedTrace.Migration.ProfileFilterV1_1 {

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.26")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public partial class ProfileFilter {
		
		private ProfileFilterProfileFilterEntry[] itemsField;
		
		private string productVersionField;
		
		private string schemaVersionField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("ProfileFilterEntry")]
		public ProfileFilterProfileFilterEntry[] ProfileFilterEntry {
			get {
				return this.itemsField;
			}
			set {
				this.itemsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ProductVersion {
			get {
				return this.productVersionField;
			}
			set {
				this.productVersionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string SchemaVersion {
			get {
				return this.schemaVersionField;
			}
			set {
				this.schemaVersionField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.26")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public partial class ProfileFilterProfileFilterEntry {
		
		private string modulePathField;
		
		private string functionPatternField;
		
		private ProfileFilterProfileFilterEntryRangeNumberOfCalls rangeNumberOfCallsField;
		
		private ProfileFilterProfileFilterEntryRangeSUMTotalTime rangeSUMTotalTimeField;
		
		private ProfileFilterProfileFilterEntryRangeSUMOwnTime rangeSUMOwnTimeField;
		
		private ulong threadField;
		
		private bool excludedField;
		
		private bool includedField;
		
		/// <remarks/>
		public string ModulePath {
			get {
				return this.modulePathField;
			}
			set {
				this.modulePathField = value;
			}
		}
		
		/// <remarks/>
		public string FunctionPattern {
			get {
				return this.functionPatternField;
			}
			set {
				this.functionPatternField = value;
			}
		}
		
		/// <remarks/>
		public ProfileFilterProfileFilterEntryRangeNumberOfCalls RangeNumberOfCalls {
			get {
				return this.rangeNumberOfCallsField;
			}
			set {
				this.rangeNumberOfCallsField = value;
			}
		}
		
		/// <remarks/>
		public ProfileFilterProfileFilterEntryRangeSUMTotalTime RangeSUMTotalTime {
			get {
				return this.rangeSUMTotalTimeField;
			}
			set {
				this.rangeSUMTotalTimeField = value;
			}
		}
		
		/// <remarks/>
		public ProfileFilterProfileFilterEntryRangeSUMOwnTime RangeSUMOwnTime {
			get {
				return this.rangeSUMOwnTimeField;
			}
			set {
				this.rangeSUMOwnTimeField = value;
			}
		}
		
		/// <remarks/>
		public ulong Thread {
			get {
				return this.threadField;
			}
			set {
				this.threadField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Excluded {
			get {
				return this.excludedField;
			}
			set {
				this.excludedField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Included {
			get {
				return this.includedField;
			}
			set {
				this.includedField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.26")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public partial class ProfileFilterProfileFilterEntryRangeNumberOfCalls {
		
		private long minimumField;
		
		private long maximumField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public long Minimum {
			get {
				return this.minimumField;
			}
			set {
				this.minimumField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public long Maximum {
			get {
				return this.maximumField;
			}
			set {
				this.maximumField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.26")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public partial class ProfileFilterProfileFilterEntryRangeSUMTotalTime {
		
		private double minimumField;
		
		private double maximumField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public double Minimum {
			get {
				return this.minimumField;
			}
			set {
				this.minimumField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public double Maximum {
			get {
				return this.maximumField;
			}
			set {
				this.maximumField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.26")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public partial class ProfileFilterProfileFilterEntryRangeSUMOwnTime {
		
		private double minimumField;
		
		private double maximumField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public double Minimum {
			get {
				return this.minimumField;
			}
			set {
				this.minimumField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public double Maximum {
			get {
				return this.maximumField;
			}
			set {
				this.maximumField = value;
			}
		}
	}

}
