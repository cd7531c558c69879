/*
 * Holds the settings for one trace run: recording mode, buffer sizes, filter lists, start and stop
 * triggers with delays in chosen time units, and debug level. ComputerProfile groups a list of
 * these under a machine name. Properties are plain accessors over private fields, except
 * CPUFrequency, whose setter turns the three delays into tick counts. CompareSettings and
 * CloneSettings handle some fields by name and the rest by reflection over the private instance
 * fields. ToConfigString renders the settings as "Key value" text lines, with durations converted
 * to seconds through ConvertToSeconds.
 */
namespace ProcessMonitor
{
   using System;
    using System.Collections;
    using System.Reflection;
    using System.Collections.Generic;

    using System.Text;
   
   /// <summary>
   /// Marked serializable, so every field travels with the object, including the derived tick
   /// counts. The reflection passes in CompareSettings and CloneSettings only see non-public
   /// instance fields, so any new setting must be a private field here to be compared or copied.
   /// </summary>
   [System.Serializable()]
   public class ProfilerSettings
   {
      /// <summary>
      /// Only stored, compared and cloned in this file; no size calculation here reads it.
      /// </summary>
      public enum MemoryUnit
      {
         kB,
         MB
      }
      
      public enum ThreadMode
      {
         Single,
         Multi
      }
      
      public enum TransferSpeed
      {
         Fast,
         Slow
      }
      
      public enum ActivationMode
      {
         Manual,
         ProcessStart
      }
      
      public enum StopActivation
      {
         Manual,
         BufferFull
      }
      
      /// <summary>
      /// ConvertToSeconds gives each member a factor: msec divides by 1000, sec keeps the value,
      /// min multiplies by 60 and mysec divides by 1e6. TimeUnit is also the only enum type the
      /// reflection passes handle, so new TimeUnit fields are compared and copied automatically,
      /// while fields of other enum types need their own explicit lines.
      /// </summary>
      public enum TimeUnit
      {
         msec,
         sec,
         min,
         mysec
      }
      
      public enum TimeReference
      {
         Absolute,
         Relative
      }

      /// <summary>
      /// Used only by myFilterListMode, which has no public property and is read only by
      /// CompareSettings and CloneSettings.
      /// </summary>
      public enum FilterMode
      {
         Off,
         Include,
         Exclude
      }
      
      public enum TraceKind
      {
         Trace,
         TraceBack,
         Profile
      }
      
      public enum DebugLevel
      {
         Off,
         Error,
         Info,
         Debug
      }
      
      public enum StopMode
      {
         Once,
         Cyclic
      }
      
      /// <summary>
      /// Fields without an initializer start at false, 0 or the enum's first member. A new instance
      /// therefore has TraceType Trace, TransferSpeed Fast, MemoryUnits kB, TriggerStopMode Once
      /// and filter mode Off.
      /// </summary>
      private bool CareForProcessNameValue;
      private bool StartCommandEnabledValue;
      private MemoryUnit myMemoryUnits;
      private bool TriggerStartEnabledValue;
      
      private bool TriggerStopParentMethodEnabledValue;
      
      private bool TriggerStartParentMethodEnabledValue;
      private double TriggerStartStartDelayValue;
      /// <summary>
      /// The three tick fields hold a delay in seconds times CPUFrequency. Only the CPUFrequency
      /// setter recomputes them; changing a delay or its unit afterwards leaves the old tick count
      /// in place.
      /// </summary>
      private long TriggerStartStartDelayTicksValue;
      private double TriggerStartDelayPostValue;
      private long TriggerStartDelayPostTicksValue;
      private bool TriggerStartCombinedValue;
      private bool TriggerStopEnabledValue;
      private double TriggerStopStopDelayValue;
      private bool RecordingStopDelayEnabledValue;
      private long TriggerStopStopDelayTicksValue;
      private double TriggerStopMinDurationValue;
      private double TriggerStopMaxDurationValue;
      private StopMode TriggerStopModeValue;
      private bool TriggerStopCombinedValue;
      /// <summary>
      /// No property exposes this field; it is compared and cloned explicitly because the
      /// reflection passes skip enums other than TimeUnit.
      /// </summary>
      private FilterMode myFilterListMode;
      private bool FilterIncludeListEnabledValue;
      private bool FilterExcludeListEnabledValue;
      private bool FilterExcludeDotNetRunTimeValue;
      private TransferSpeed myTransferSpeed;
      /// <summary>
      /// Counts per second used to turn delays into ticks. As a long, it is covered by neither the
      /// explicit checks nor the reflection passes, so CompareSettings ignores it and CloneSettings
      /// leaves it at 0.
      /// </summary>
      private long CPUFrequencyValue;
      
      private string ProcessNameValue = "";
      private string RemoteCallValue = "";
      private string ArgumentsValue = "";
      
      private bool AutoRunValue = true;
      private uint BufferLenValue = 60000;
      private uint GlobalMemorySizeValue=10485760;
      private ThreadMode ThreadModelValue = ThreadMode.Multi;
      private ActivationMode myTriggerStartActivation = ActivationMode.ProcessStart;
      private string TriggerStartParentMethodValue = "";
      private TimeUnit TriggerStartStartDelayUnitValue = TimeUnit.sec;
      private TimeReference TriggerStartStartDelayRelAbsValue = TimeReference.Relative;
      private string TriggerStartMethodCallValue = "";
      private int TriggerStartCountMethodCallsValue = 1;
      /// <summary>
      /// new TimeSpan(0,0,0,0,500) is 500 milliseconds, which is the default for both the start and
      /// the stop trigger time.
      /// </summary>
      private TimeSpan TriggerStartTimeValue = new TimeSpan(0,0,0,0,500);
      private TimeUnit TriggerStartDelayPostUnitValue = TimeUnit.sec;
      private TimeUnit TriggerStopStopDelayUnitValue = TimeUnit.sec;
      private TimeReference TriggerStopStopDelayRelAbsValue = TimeReference.Relative;
      private StopActivation myTriggerStopActivation = StopActivation.BufferFull;
      private string TriggerStopParentMethodValue = "";
      private string TriggerStopMethodReturnValue = "";
      private int TriggerStopCountMethodCallsValue = 1;
      private TimeUnit TriggerStopMinDurationUnitValue = TimeUnit.sec;
      private TimeUnit TriggerStopMaxDurationUnitValue = TimeUnit.sec;
      private TimeSpan TriggerStopTimeValue = new TimeSpan(0,0,0,0,500);
      /// <summary>
      /// These lists are expected to hold only strings, because CompareSettings, CloneSettings and
      /// ToConfigString cast each element to string.
      /// </summary>
      private System.Collections.ArrayList FilterIncludeListValue = new System.Collections.ArrayList();
      private System.Collections.ArrayList FilterExcludeListValue = new System.Collections.ArrayList();
      private TraceKind myTraceType;
      private DebugLevel myDebugMode = DebugLevel.Error;
      private uint TransferBlockSizeValue = 200;
      private string ExtraLinesValue = "";
      
      public string ProcessName
      {         get { return this.ProcessNameValue;}
         set {this.ProcessNameValue = value;}
      }
      
      public bool CareForProcessName
      {
         get {return this.CareForProcessNameValue;}
         set {this.CareForProcessNameValue = value;}
      }
      
      public bool FilterIncludeListEnabled
      {
         get {return FilterIncludeListEnabledValue;}
         set {FilterIncludeListEnabledValue = value;}
      }
      
      /// <summary>
      /// The setter replaces the list reference, so it can be set to null. CompareSettings
      /// tolerates a null list, while CloneSettings and ToConfigString enumerate it and require a
      /// non-null one.
      /// </summary>
      public System.Collections.ArrayList FilterIncludeList
      {
         get {return this.FilterIncludeListValue;}
         set {this.FilterIncludeListValue = value;}
      }
      
      public bool FilterExcludeListEnabled
      {
         get {return FilterExcludeListEnabledValue;}
         set {FilterExcludeListEnabledValue = value;}
      }
      
      public System.Collections.ArrayList FilterExcludeList
      {
         get {return this.FilterExcludeListValue;}
         set {this.FilterExcludeListValue = value;}
      }
      
      public bool FilterExcludeDotNetRunTime
      {
         get {return FilterExcludeDotNetRunTimeValue; }
         set {FilterExcludeDotNetRunTimeValue = value;}
      }
      
      public TraceKind TraceType
      {
         get {return this.myTraceType;}
         set {this.myTraceType = value;}
      }
      
      public uint BufferLen
      {
         get {return this.BufferLenValue;}
         set {this.BufferLenValue = value;}
      }
      
      public uint GlobalMemorySize
      {
         get {return this.GlobalMemorySizeValue;}
         set {this.GlobalMemorySizeValue = value;}
      }
      
      public ThreadMode ThreadModel
      {
         get {return this.ThreadModelValue;}
         set {this.ThreadModelValue = value;}
      }
      
      public bool TriggerStartEnabled
      {
         get {return this.TriggerStartEnabledValue;}
         set {this.TriggerStartEnabledValue = value;}
      }
      
      public ActivationMode TriggerStartActivation
      {
         get {return this.myTriggerStartActivation;}
         set {this.myTriggerStartActivation = value;}
      }
      
      public string TriggerStopParentMethod
      {
         get {return this.TriggerStopParentMethodValue;}
         set {this.TriggerStopParentMethodValue = value;}
      }
      
      public bool TriggerStopParentMethodEnabled
      {
         get {return TriggerStopParentMethodEnabledValue;}
         set {TriggerStopParentMethodEnabledValue = value;}
      }
      
      /// <summary>
      /// Raw number in TriggerStartStartDelayUnit. ToConfigString converts it to seconds, and
      /// TriggerStartStartDelayTicks reflects it only after CPUFrequency is assigned again.
      /// </summary>
      public double TriggerStartStartDelay
      {
         get {return TriggerStartStartDelayValue;}
         set {TriggerStartStartDelayValue = value;}
      }
      
      /// <summary>
      /// A value set here directly is overwritten the next time CPUFrequency is assigned.
      /// </summary>
      public long TriggerStartStartDelayTicks
      {
         get {return TriggerStartStartDelayTicksValue;}
         set {TriggerStartStartDelayTicksValue = value;}
      }
      
      public TimeUnit TriggerStartStartDelayUnit
      {
         get {return this.TriggerStartStartDelayUnitValue;}
         set {this.TriggerStartStartDelayUnitValue = value;}
      }
      
      public TimeReference TriggerStartStartDelayRelAbs
      {
         get {return this.TriggerStartStartDelayRelAbsValue;}
         set {this.TriggerStartStartDelayRelAbsValue = value;}
      }
      
      public string TriggerStartMethodCall
      {
         get {return this.TriggerStartMethodCallValue;}
         set {this.TriggerStartMethodCallValue = value;}
      }
      
      public string TriggerStartParentMethod
      {
         get {return TriggerStartParentMethodValue;}
         set {this.TriggerStartParentMethodValue = value;}
      }

      public bool TriggerStartParentMethodEnabled
      {
         get {return TriggerStartParentMethodEnabledValue;}
         set {this.TriggerStartParentMethodEnabledValue = value;}
      }

      public int TriggerStartCountMethodCalls
      {
         get {return this.TriggerStartCountMethodCallsValue;}
         set {this.TriggerStartCountMethodCallsValue = value;}
      }
      
      public  TimeSpan TriggerStartTime
      {
         get {return this.TriggerStartTimeValue;}
         set {this.TriggerStartTimeValue = value;}
      }
      
      public bool TriggerStartCombined
      {
         get {return this.TriggerStartCombinedValue;}
         set {this.TriggerStartCombinedValue = value;}
      }
      
      public double TriggerStartDelayPost
      {
         get {return TriggerStartDelayPostValue;}
         set {TriggerStartDelayPostValue = value;}
      }
      
      public TimeUnit TriggerStartDelayPostUnit
      {
         get {return this.TriggerStartDelayPostUnitValue;}
         set {this.TriggerStartDelayPostUnitValue = value;}
      }

      public long TriggerStartDelayPostTicks
      {
         get {return TriggerStartDelayPostTicksValue;}
         set {TriggerStartDelayPostTicksValue = value;}
      }
      
      public bool TriggerStopEnabled
      {
         get {return this.TriggerStopEnabledValue;}
         set {this.TriggerStopEnabledValue = value;}
      }
      
      /// <summary>
      /// Only decides whether ToConfigString writes the converted stop delay or "0".
      /// TriggerStopStopDelayTicks is still computed by the CPUFrequency setter and written
      /// regardless of this flag.
      /// </summary>
      public bool RecordingStopDelayEnabled
      {
         get {return this.RecordingStopDelayEnabledValue;}
         set {this.RecordingStopDelayEnabledValue = value;}
      }
      
      public double TriggerStopStopDelay
      {
         get{ return TriggerStopStopDelayValue;}
         set{TriggerStopStopDelayValue = value;}
      }
      
      public TimeUnit TriggerStopStopDelayUnit
      {
         get {return this.TriggerStopStopDelayUnitValue;}
         set {this.TriggerStopStopDelayUnitValue = value;}
      }

      public long TriggerStopStopDelayTicks
      {
         get {return TriggerStopStopDelayTicksValue;}
         set {TriggerStopStopDelayTicksValue = value;}
      }

      public TimeReference TriggerStopStopDelayRelAbs
      {
         get {return this.TriggerStopStopDelayRelAbsValue;}
         set {this.TriggerStopStopDelayRelAbsValue = value;}
      }
      
      public StopActivation TriggerStopActivation
      {
         get {return this.myTriggerStopActivation;}
         set {this.myTriggerStopActivation = value;}
      }
      
      public string TriggerStopMethodReturn
      {
         get {return this.TriggerStopMethodReturnValue;}
         set {this.TriggerStopMethodReturnValue = value;}
      }
      
      /// <summary>
      /// Written by ToConfigString under the key TriggerStopCountReturns, not under this property's
      /// name.
      /// </summary>
      public int TriggerStopCountMethodCalls
      {
         get {return this.TriggerStopCountMethodCallsValue;}
         set {this.TriggerStopCountMethodCallsValue = value;}
      }
      
      public double TriggerStopMinDuration
      {
         get{ return TriggerStopMinDurationValue;}
         set{TriggerStopMinDurationValue = value;}
      }
      
      public TimeUnit TriggerStopMinDurationUnit
      {
         get {return this.TriggerStopMinDurationUnitValue;}
         set {this.TriggerStopMinDurationUnitValue = value;}
      }
      
      public double TriggerStopMaxDuration
      {
         get{ return TriggerStopMaxDurationValue;}
         set{TriggerStopMaxDurationValue = value;}
      }
      
      public TimeUnit TriggerStopMaxDurationUnit
      {
         get {return this.TriggerStopMaxDurationUnitValue;}
         set {this.TriggerStopMaxDurationUnitValue = value;}
      }
      
      public  TimeSpan TriggerStopTime
      {
         get {return this.TriggerStopTimeValue;}
         set {TriggerStopTimeValue = value;}
      }
      
      public bool TriggerStopCombined
      {
         get {return this.TriggerStopCombinedValue;}
         set {this.TriggerStopCombinedValue = value;}
      }
      
      public StopMode TriggerStopMode
      {
         get{ return TriggerStopModeValue;}
         set{TriggerStopModeValue = value;}
      }
      
      public DebugLevel DebugMode
      {
         get{ return this.myDebugMode;}
         set{this.myDebugMode = value;}
      }
      
      public TransferSpeed TraceTransferSpeed
      {
         get {return this.myTransferSpeed;}
         set {this.myTransferSpeed = value;}
      }
      
      public uint TransferBlockSize
      {
         get{ return TransferBlockSizeValue;}
         set{TransferBlockSizeValue = value;}
      }
      
      public MemoryUnit MemoryUnits
      {
         get {return this.myMemoryUnits;}
         set {this.myMemoryUnits = value;}
      }
      
      /// <summary>
      /// Appended verbatim at the end of ToConfigString's output, so it can carry several extra
      /// lines of configuration keys.
      /// </summary>
      public string ExtraLines
      {
         get{ return ExtraLinesValue;}
         set{ExtraLinesValue = value;}
      }
      
      public bool StartCommandEnabled
      {
         get {return this.StartCommandEnabledValue;}
         set {this.StartCommandEnabledValue = value;}
      }
      
      public string RemoteCall
      {
         get {return this.RemoteCallValue;}
         set {this.RemoteCallValue = value;}
      }
      
      public string Arguments
      {
         get {return this.ArgumentsValue;}
         set {this.ArgumentsValue = value;}
      }
      
      public bool AutoRun
      {
         get {return AutoRunValue;}
         set {AutoRunValue = value;}
      }
      
      /// <summary>
      /// Assign this after the delays and their units are final, because the setter bakes them into
      /// the tick fields. Example: a start delay of 500 in msec with a frequency of 2,000,000 gives
      /// 0.5 × 2,000,000 = 1,000,000 ticks. The cast to long truncates toward zero, so 0.4 µs at
      /// 1,000,000 per second gives 0.4, which becomes 0.
      /// </summary>
      public long CPUFrequency{
         get {return CPUFrequencyValue;}
         set {
            CPUFrequencyValue = value;
            TriggerStartStartDelayTicksValue = (long)(ConvertToSeconds(TriggerStartStartDelayValue,TriggerStartStartDelayUnitValue) * CPUFrequencyValue);
            TriggerStartDelayPostTicksValue = (long)(ConvertToSeconds(TriggerStartDelayPostValue,TriggerStartDelayPostUnitValue) * CPUFrequencyValue);
            TriggerStopStopDelayTicksValue = (long)(ConvertToSeconds(TriggerStopStopDelayValue,TriggerStopStopDelayUnitValue) * CPUFrequencyValue);
         }
      }
      
      /// <summary>
      /// Returns true when no compared setting differs, leaving diffItem unchanged. Otherwise it
      /// returns false at the first difference and puts that setting's name in diffItem. The order
      /// is: enum and TimeSpan settings by name, then the two filter lists, then the string and
      /// scalar fields by reflection. The long fields (CPUFrequency and the tick counts) are never
      /// compared.
      /// </summary>
      public virtual bool CompareSettings(ProfilerSettings p, ref string diffItem)
      {
         bool Result = true;

         if (ProcessName != p.ProcessName)
         {
            diffItem = "ProcessName";
            return false;
         }

         if (myDebugMode != p.myDebugMode)
         {
            diffItem = "DebugMode";
            return false;
         }

         if (ThreadModel != p.ThreadModel)
         {
            diffItem = "ThreadModel";
            return false;
         }

         if (myTraceType != p.myTraceType)
         {
            diffItem = "TraceType";
            return false;
         }

         if (myTriggerStartActivation != p.myTriggerStartActivation)
         {
            diffItem = "TriggerStartActivation";
            return false;
         }

         if (myTriggerStopActivation != p.myTriggerStopActivation)
         {
            diffItem = "TriggerStopActivation";
            return false;
         }

         if (TriggerStartStartDelayRelAbs != p.TriggerStartStartDelayRelAbs)
         {
            diffItem = "TriggerStartStartDelayRelAbs";
            return false;
         }

         if (TriggerStopStopDelayRelAbs != p.TriggerStopStopDelayRelAbs)
         {
            diffItem = "TriggerStopStopDelayRelAbs";
            return false;
         }

         if (TriggerStopMode != p.TriggerStopMode)
         {
            diffItem = "TriggerStopMode";
            return false;
         }

         if (myTransferSpeed != p.myTransferSpeed)
         {
            diffItem = "TraceTransferSpeed";
            return false;
         }

         if (myMemoryUnits != p.myMemoryUnits)
         {
            diffItem = "MemoryUnits";
            return false;
         }

         if (myFilterListMode != p.myFilterListMode)
         {
            diffItem = "FilterListMode";
            return false;
         }

         if (TriggerStartTime != p.TriggerStartTime)
         {
            diffItem = "TriggerStartTime";
            return false;
         }

         if (TriggerStopTime != p.TriggerStopTime)
         {
            diffItem = "TriggerStopTime";
            return false;
         }

         // The lists must match element by element in the same order and have the same length. If
         // either side is null, the comparison of that list is skipped entirely.
         if (this.FilterIncludeList != null && p.FilterIncludeList != null)
         {
            System.Collections.IEnumerator myEnumerator1 = FilterIncludeList.GetEnumerator(); 
            System.Collections.IEnumerator myEnumerator2 = p.FilterIncludeList.GetEnumerator(); 
            while ( myEnumerator1.MoveNext())
            {
               if (!myEnumerator2.MoveNext())
               {
                  diffItem = "FilterIncludeList";
                  return false;
               }
               // A non-string element makes this cast throw InvalidCastException.
               string str1 = (string)myEnumerator1.Current;
               string str2 = (string)myEnumerator2.Current;
               if (str1 != str2)
               {
                  diffItem = "FilterIncludeList";
                  return false;
               }
            }
            // The first list ran out; any element left in the second list means it is longer.
            if (myEnumerator2.MoveNext())
            {
               diffItem = "FilterIncludeList";
               return false;
            }
         }
         if (this.FilterExcludeList != null && p.FilterExcludeList != null)
         {
            System.Collections.IEnumerator myEnumerator1 = FilterExcludeList.GetEnumerator(); 
            System.Collections.IEnumerator myEnumerator2 = p.FilterExcludeList.GetEnumerator(); 
            while ( myEnumerator1.MoveNext())
            {
               if (!myEnumerator2.MoveNext())
               {
                  diffItem = "FilterExcludeList";
                  return false;
               }
               string str1 = (string)myEnumerator1.Current;
               string str2 = (string)myEnumerator2.Current;
               if (str1 != str2)
               {
                  diffItem = "FilterExcludeList";
                  return false;
               }
            }
            if (myEnumerator2.MoveNext())
            {
               diffItem = "FilterExcludeList";
               return false;
            }
         }
         // Fields are paired by array index, which relies on both objects being the same runtime
         // type so that GetFields returns the same fields in the same order. Unlike the explicit
         // checks, diffItem here receives the field name, for example "ArgumentsValue" rather than
         // "Arguments".
         FieldInfo[] fis1 = p.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
         FieldInfo[] fis2 = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
         for (int i=0; i <fis1.Length; i++)
         {
            if (fis1[i].FieldType == typeof(string))
            {
               string str1 = (string) fis1[i].GetValue(p);
               string str2 = (string) fis2[i].GetValue(this);
               if (str1 != str2)
               {
                  diffItem = fis2[i].Name;
                  Result = false;
                  break;
               }
            }
            
            // Values are compared through their ToString text, so booleans compare as
            // "True"/"False", TimeUnit by member name and doubles by their formatted text. Fields
            // of type long, TimeSpan, ArrayList and the other enums fall through both branches.
            if (fis1[i].FieldType == typeof(int) || fis1[i].FieldType == typeof(uint) || fis1[i].FieldType == typeof(bool) || fis1[i].FieldType == typeof(double) || fis1[i].FieldType == typeof(bool) || fis1[i].FieldType == typeof(TimeUnit))
            {
               object o1 = fis1[i].GetValue(p);
               object o2 = fis2[i].GetValue(this);
               if (o1.ToString() != o2.ToString())
               {
                  diffItem = fis2[i].Name;
                  Result = false;
                  break;
               }
            }
         }
         return Result;
      }
      
      /// <summary>
      /// Builds a fresh instance with default values and copies the settings onto it. The filter
      /// lists get new ArrayList instances holding the same strings, so adding to one list does not
      /// affect the other. Enums and TimeSpans are copied by name, then strings and int, uint,
      /// bool, double and TimeUnit fields by reflection. The clone's CPUFrequency and tick counts
      /// stay at 0 until CPUFrequency is assigned on it.
      /// </summary>
      public virtual ProfilerSettings CloneSettings()
      {
         ProfilerSettings Result = new ProfilerSettings();
         
         Result.FilterIncludeList = new System.Collections.ArrayList();
         // Requires both filter lists to be non-null; a null list here or a non-string element
         // makes the loop throw.
         foreach (string s in this.FilterIncludeList)
         {
            Result.FilterIncludeList.Add(s);
         }
         
         Result.FilterExcludeList = new System.Collections.ArrayList();
         foreach (string s in this.FilterExcludeList)
         {
            Result.FilterExcludeList.Add(s);
         }
         
         // Assigned directly because this field is private and has no property, and its enum type
         // is not covered by the reflection pass below.
         Result.myFilterListMode = this.myFilterListMode;
         Result.ProcessName = this.ProcessName;
         Result.ThreadModel = this.ThreadModel;
         Result.myTraceType = this.myTraceType;
         Result.myTriggerStartActivation = this.myTriggerStartActivation;
         Result.TriggerStartTime = this.TriggerStartTime;
         Result.TriggerStartStartDelayRelAbs = this.TriggerStartStartDelayRelAbs;
         Result.myTriggerStopActivation = this.myTriggerStopActivation;
         Result.TriggerStopStopDelayRelAbs = this.TriggerStopStopDelayRelAbs;
         Result.TriggerStopTime = this.TriggerStopTime;
         Result.TriggerStopMode = this.TriggerStopMode;
         Result.myDebugMode = this.myDebugMode;
         Result.TraceTransferSpeed = this.TraceTransferSpeed;
         Result.myMemoryUnits = this.myMemoryUnits;
         
         // Same index pairing as in CompareSettings: it relies on the source and the clone having
         // identical field order, which holds when this is a plain ProfilerSettings.
         FieldInfo[] fis1 = Result.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
         FieldInfo[] fis2 = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
         for (int i=0; i <fis1.Length; i++)
         {
            if (fis1[i].FieldType == typeof(string))
            {
               string value1 =(string) fis2[i].GetValue(this);
               fis1[i].SetValue(Result,value1);
            }
            if (fis1[i].FieldType == typeof(int) || fis1[i].FieldType == typeof(uint) || fis1[i].FieldType == typeof(bool) || fis1[i].FieldType == typeof(double) || fis1[i].FieldType == typeof(bool) || fis1[i].FieldType == typeof(TimeUnit))
            {
               object value1 = fis2[i].GetValue(this);
               fis1[i].SetValue(Result,value1);
            }
         }
         return Result;
      }
      
      /// <summary>
      /// Produces one "Key value" line per setting in a fixed order, with blank lines between
      /// groups. Booleans are written as True/False and enums by member name. Every delay and
      /// duration is written in seconds: for example, a start delay of 500 msec gives the line
      /// "TriggerStartStartDelay 0.5". Some values are blanked when their enable flag is off. The
      /// StringBuilder capacity of 10000 is only the initial size and grows as needed.
      /// </summary>
      public string ToConfigString()
      {
         StringBuilder Result = new StringBuilder(10000);
         Result.Append("CareForProcessName ");Result.Append(CareForProcessNameValue);Result.Append(Environment.NewLine);
         // The ProcessName key is always written, but its value only when CareForProcessName is
         // true; otherwise the line has the key alone.
         Result.Append("ProcessName ");if (CareForProcessNameValue) Result.Append(ProcessNameValue);Result.Append(Environment.NewLine);
         Result.Append("Arguments ");Result.Append(ArgumentsValue);Result.Append(Environment.NewLine);
         Result.Append("TraceType ");Result.Append(myTraceType);Result.Append(Environment.NewLine);
         Result.Append(Environment.NewLine);
         Result.Append("AutoRun ");Result.Append(AutoRunValue.ToString());Result.Append(Environment.NewLine);
         long value = 0;
         Result.Append("BufferLen ");value =BufferLenValue;Result.Append(value);Result.Append(Environment.NewLine);
         Result.Append("GlobalMemorySize ");Result.Append(GlobalMemorySizeValue);Result.Append(Environment.NewLine);
         // Each enable flag is written even when its list is empty. Each list entry then becomes
         // its own line with the same key, in list order, and an empty list adds no entry lines.
         Result.Append("FilterEnableIncludeList ");Result.Append(FilterIncludeListEnabledValue);Result.Append(Environment.NewLine);
         foreach (string textline in this.FilterIncludeListValue)
         {
            Result.Append("FilterIncludeList ");Result.Append(textline);Result.Append(Environment.NewLine);
         }
         Result.Append("FilterEnableExcludeList ");Result.Append(FilterExcludeListEnabledValue);Result.Append(Environment.NewLine);
         foreach (string textline in this.FilterExcludeListValue)
         {
            Result.Append("FilterExcludeList ");Result.Append(textline);Result.Append(Environment.NewLine);
         }
         Result.Append("FilterExcludeDotNetRunTime ");Result.Append(FilterExcludeDotNetRunTimeValue.ToString());Result.Append(Environment.NewLine);
         Result.Append("ThreadModel ");Result.Append(ThreadModelValue);Result.Append(Environment.NewLine);
         Result.Append(Environment.NewLine);
         Result.Append("TriggerStartEnabled ");Result.Append(TriggerStartEnabledValue);Result.Append(Environment.NewLine);
         Result.Append("TriggerStartActivation ");Result.Append(myTriggerStartActivation);Result.Append(Environment.NewLine);
         Result.Append("TriggerStartStartDelay ");
         {
            // double.ToString() uses the current culture, so in cultures with a comma decimal
            // separator 0.5 is written as "0,5". The same applies to every converted duration
            // below.
            double value2 = ConvertToSeconds(TriggerStartStartDelayValue,TriggerStartStartDelayUnitValue);
            Result.Append(value2.ToString());Result.Append(Environment.NewLine);
            Result.Append("TriggerStartStartDelayTicks ");
            Result.Append(TriggerStartStartDelayTicksValue.ToString());Result.Append(Environment.NewLine);
            // The start method call is written only when TriggerStartEnabled is true, and the
            // start parent method only when its own flag is set. Otherwise each key is written
            // with an empty value.
            Result.Append("TriggerStartMethodCall ");if (TriggerStartEnabledValue) Result.Append(TriggerStartMethodCallValue);Result.Append(Environment.NewLine);
            Result.Append("TriggerStartParentMethod ");if (TriggerStartParentMethodEnabledValue) Result.Append(TriggerStartParentMethodValue);Result.Append(Environment.NewLine);
            Result.Append("TriggerStartCountMethodCalls ");Result.Append(TriggerStartCountMethodCallsValue);Result.Append(Environment.NewLine);
            Result.Append("TriggerStartDelayPost ");
            value2 = ConvertToSeconds(TriggerStartDelayPostValue,TriggerStartDelayPostUnitValue);
            Result.Append(value2.ToString());Result.Append(Environment.NewLine);
            Result.Append("TriggerStartDelayPostTicks ");
            Result.Append(TriggerStartDelayPostTicksValue.ToString());Result.Append(Environment.NewLine);
            Result.Append(Environment.NewLine);
            Result.Append("TriggerStopEnabled ");Result.Append(TriggerStopEnabledValue.ToString());Result.Append(Environment.NewLine);
            Result.Append("TriggerStopActivation ");Result.Append(this.myTriggerStopActivation.ToString());Result.Append(Environment.NewLine);
            Result.Append("TriggerStopStopDelay ");
            // With the stop delay disabled, the value is a literal "0", while the ticks line below
            // still carries whatever the CPUFrequency setter last computed.
            if (this.RecordingStopDelayEnabledValue)
            {value2 = ConvertToSeconds(TriggerStopStopDelayValue,TriggerStopStopDelayUnitValue);Result.Append(value2.ToString());}
            else
            {Result.Append("0");}
            Result.Append(Environment.NewLine);
            Result.Append("TriggerStopStopDelayTicks ");
            Result.Append(TriggerStopStopDelayTicksValue.ToString());Result.Append(Environment.NewLine);
            // Same pattern as the start parent method: the value is written only when
            // TriggerStopParentMethodEnabled is set.
            Result.Append("TriggerStopParentMethod ");if (TriggerStopParentMethodEnabledValue) Result.Append(TriggerStopParentMethodValue.ToString());Result.Append(Environment.NewLine);
            Result.Append("TriggerStopMethodReturn ");Result.Append(TriggerStopMethodReturnValue.ToString());Result.Append(Environment.NewLine);
            Result.Append("TriggerStopCountReturns ");Result.Append(TriggerStopCountMethodCallsValue.ToString());Result.Append(Environment.NewLine);
            Result.Append("TriggerStopMinDuration ");
            value2 = ConvertToSeconds(TriggerStopMinDurationValue,TriggerStopMinDurationUnitValue);
            Result.Append(value2.ToString());Result.Append(Environment.NewLine);
            Result.Append("TriggerStopMaxDuration ");
            value2 = ConvertToSeconds(TriggerStopMaxDurationValue,TriggerStopMaxDurationUnitValue);
            Result.Append(value2.ToString());Result.Append(Environment.NewLine);
            Result.Append("TriggerStopMode ");Result.Append(TriggerStopModeValue.ToString());Result.Append(Environment.NewLine);
            Result.Append(Environment.NewLine);
            Result.Append("DebugMode ");Result.Append(myDebugMode.ToString());Result.Append(Environment.NewLine);
            // ExtraLines is followed by one more newline, so an empty ExtraLines leaves a trailing
            // blank line.
            Result.Append(ExtraLinesValue);Result.Append(Environment.NewLine);
            return Result.ToString();
         }
      }
      
      /// <summary>
      /// Uses no instance state; it scales Value by the unit's factor. Examples: 2 min gives 120,
      /// 250 msec gives 0.25, and 1500 mysec gives 0.0015. A value outside the four declared
      /// members matches no case and yields 0.
      /// </summary>
      public double ConvertToSeconds(double Value,TimeUnit TimeUnit)
      {
         TimeUnit Unit = TimeUnit;
         switch (Unit)
         {
            case TimeUnit.msec :
            {
               return Value/1000;
            }
            case TimeUnit.sec :
            {
               return Value;
            }
            case TimeUnit.min :
            {
               return Value*60;
            }
            case TimeUnit.mysec :
            {
               return Value/1e6;
            }
         }
         return 0;
      }
   }
   
   /// <summary>
   /// Groups the settings entries for one machine name; it is serializable along with the
   /// ProfilerSettings it contains.
   /// </summary>
   [System.Serializable()]
   public class ComputerProfile
   {
      private string ComputerNameValue;
      /// <summary>
      /// Expected to hold only ProfilerSettings objects, since CompareComputer and CloneComputer
      /// cast each element to that type.
      /// </summary>
      private System.Collections.ArrayList ProcessesListValue;
      
      public string ComputerName
      {
         get {return this.ComputerNameValue;}
         set {this.ComputerNameValue = value;}
      }
      
      public System.Collections.ArrayList ProcessesList
      {
         get {return this.ProcessesListValue;}
         set {this.ProcessesListValue = value;}
      }
      
      /// <summary>
      /// Starts with the current machine's name and one default ProfilerSettings entry, so a new
      /// profile's list is not empty.
      /// </summary>
      public ComputerProfile()
      {
         this.ComputerNameValue = System.Environment.MachineName;
         this.ProcessesListValue = new System.Collections.ArrayList();
         this.ProcessesListValue.Add(new ProfilerSettings());
      }
      
      /// <summary>
      /// Returns false on a different machine name or entry count without touching diffItem.
      /// Otherwise it compares the entries pairwise in list order and does not stop at the first
      /// mismatch. Every differing pair overwrites diffItem, so it ends up naming the item from the
      /// last differing entry, and the result is false if any pair differed.
      /// </summary>
      public virtual bool CompareComputer(ComputerProfile c, ref string diffItem)
      {
         bool Result=true;
         if (this.ComputerNameValue != c.ComputerName)
         {
            return false;
         }
         if (this.ProcessesListValue.Count != c.ProcessesList.Count)
         {
            return false;
         }
         System.Collections.IEnumerator myEnumerator1 = this.ProcessesListValue.GetEnumerator(); 
         System.Collections.IEnumerator myEnumerator2 = c.ProcessesList.GetEnumerator(); 
         while ( myEnumerator1.MoveNext())
         {
            // The counts were checked equal above, so this call has an element to move to as long
            // as neither list is modified during the loop.
            myEnumerator2.MoveNext();
            ProfilerSettings p1 = (ProfilerSettings) myEnumerator1.Current;
            ProfilerSettings p2 = (ProfilerSettings) myEnumerator2.Current;
            if (!p1.CompareSettings(p2,ref diffItem))
            {
               Result = false;
            }
         }
         return Result;
      }
      
      /// <summary>
      /// The constructor's default entry is discarded when the list is replaced; each entry is then
      /// cloned via CloneSettings. The cloned entries therefore have CPUFrequency and tick counts
      /// reset to 0, as CloneSettings leaves them.
      /// </summary>
      public virtual ComputerProfile CloneComputer()
      {
         ComputerProfile Result = new ComputerProfile();
         Result.ComputerName = this.ComputerName;
         Result.ProcessesList = new System.Collections.ArrayList();
         foreach (ProfilerSettings pin in ProcessesList)
         {
            Result.ProcessesList.Add(pin.CloneSettings());
         }
         return Result;
      }
   }
}
