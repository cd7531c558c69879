// Namespaces that the files name in their using directives and that hold no type of their own.
namespace a { }
namespace B { }
namespace D { }
namespace velnotec.SpeedTrace.TraceProcessing { }
namespace velnotec.SpeedTrace.MDUtilities { }
namespace velnotec.SpeedTrace.Migration.Configuration { }
namespace App.Progress { }
