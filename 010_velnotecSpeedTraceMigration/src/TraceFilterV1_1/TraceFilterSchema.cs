using System.Xml.Serialization;
namespace velnotec.SpeedTrace.Migration.TraceFilterV1_1 {

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.26")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public partial class TraceFilter {
		
		private TraceFilterTraceFilterEntry[] itemsField;
		
		private string productVersionField;
		
		private string schemaVersionField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("TraceFilterEntry")]
		public TraceFilterTraceFilterEntry[] TraceFilterEntry {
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
	public partial class TraceFilterTraceFilterEntry {
		
		private string modulePathField;

		private string functionPatternField;

		private string functionArgumentsField;

		private string functionResultField;

		private TraceFilterTraceFilterEntryRangeCallNumber rangeCallNumberField;
		
		private TraceFilterTraceFilterEntryRangeAbsoluteTime rangeAbsoluteTimeField;
		
		private TraceFilterTraceFilterEntryRangeTotalTime rangeTotalTimeField;
		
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
		public string FunctionArguments {
			get {
				return this.functionArgumentsField;
			}
			set {
				this.functionArgumentsField = value;
			}
		}
		public string FunctionResult {
			get {
				return this.functionResultField;
			}
			set {
				this.functionResultField = value;
			}
		}
		public TraceFilterTraceFilterEntryRangeCallNumber RangeCallNumber {
			get {
				return this.rangeCallNumberField;
			}
			set {
				this.rangeCallNumberField = value;
			}
		}
		public TraceFilterTraceFilterEntryRangeAbsoluteTime RangeAbsoluteTime {
			get {
				return this.rangeAbsoluteTimeField;
			}
			set {
				this.rangeAbsoluteTimeField = value;
			}
		}
		public TraceFilterTraceFilterEntryRangeTotalTime RangeTotalTime {
			get {
				return this.rangeTotalTimeField;
			}
			set {
				this.rangeTotalTimeField = value;
			}
		}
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
	public partial class TraceFilterTraceFilterEntryRangeCallNumber {
		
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
	public partial class TraceFilterTraceFilterEntryRangeAbsoluteTime {
		
		private System.DateTime minimumField;
		
		private System.DateTime maximumField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime Minimum {
			get {
				return this.minimumField;
			}
			set {
				this.minimumField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime Maximum {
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
	public partial class TraceFilterTraceFilterEntryRangeTotalTime {
		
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
