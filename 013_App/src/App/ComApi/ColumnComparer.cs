/*
 * Orders two CallTracing.CallNode objects by the column named in SortColumn and scales most
 * results by SortDirection, so 1 gives ascending and -1 descending order. Each case compares one
 * key (id, name, thread, a timing statistic or a call count), and several break ties with a second
 * key such as the name, or the other of method and own time. Only the ID case can leave the
 * switch: when x is not below y it reaches the shared tail, which compares names for equal ids and
 * otherwise returns SortDirection.
 */
using System;
using System.Collections;


namespace App.ComApi
{
	// a "class" member here defines a comparer for the sorted listview
    public class ColumnComparer : System.Collections.IComparer
	{
        /// <summary>
        /// Selects the case in Compare; a string that matches no case makes every pair compare
        /// equal through the default branch.
        /// </summary>
        public string SortColumn = "ID";

        /// <summary>
        /// Multiplier for the results: 1 keeps ascending order and -1 reverses it; the Id tie-break
        /// in columnFunctionName does not use it.
        /// </summary>
        public int SortDirection = 1;

        public int Compare(Object x, Object y)
		{
            // Both arguments must be CallNode instances, because any other type makes these casts
            // throw InvalidCastException; a null argument throws NullReferenceException once one
            // of its members is read.
            global::CallTracing.CallNode Nrmon = (global::CallTracing.CallNode)x;
            global::CallTracing.CallNode ozn = (global::CallTracing.CallNode)y;

            switch (SortColumn)
			{
                case "ID":

                    // Only a smaller x.Id returns here; equal or larger ids break out to the tail
                    // after the switch. Example: ids 7 and 4 with SortDirection 1 reach the tail
                    // and return 1.
                    if (Nrmon.Id < ozn.Id)
                        {
                            return -1 * SortDirection;
                        }
                        break;
		
		case "columnModulePath":
                    // The primary key is the string from FunctionInfo.a(), compared
                    // culture-sensitively by String.Compare; only equal strings fall through to
                    // the name comparison.
                    string fly = Nrmon.FunctionInfo.a() ;
                    string gma = ozn.FunctionInfo.a();

                    int mn = String.Compare(fly, gma) * SortDirection;

                    if (mn != 0)
                        return mn;

                string einPast = Nrmon.Name;
                string zwPast = ozn.Name;
                return String.Compare(einPast, zwPast) * SortDirection;
			
		case "columnFunctionName":
                    string durcheinander = Nrmon.Name;
                    string local = ozn.Name;

                    int ugu = String.Compare(durcheinander, local) * SortDirection;

                    if (ugu != 0)
                        return ugu;

                    // When the names tie, nodes are ordered by Id ascending, returning a fixed -1,
                    // 0 or 1 without SortDirection.
                    if (Nrmon.Id < ozn.Id)
                        return -1;
                    else
                        if (Nrmon.Id == ozn.Id)
                        return 0;
                        else
                            return 1; 
			
		case "columnThread":
                    // A smaller ThreadKey sorts first, equal keys compare by name, and a larger
                    // key returns SortDirection. Example: keys 3 and 5 with SortDirection -1
                    // return 1, so thread 5 comes first.
                    if (Nrmon.Data.ThreadKey < ozn.Data.ThreadKey)
                        {
                            return -1 * SortDirection; 
                        }
                    else
                        if ( Nrmon.Data.ThreadKey == ozn.Data.ThreadKey)
                        {
                            string tsg = Nrmon.Name;
                            string wa = ozn.Name;
                            return String.Compare(tsg,wa) *  SortDirection;
                        }
                            
                            return SortDirection;
		
		
		case "columnSumTotalTime":
                         // Ties on summed method time fall back to own time, and Math.Sign reduces
                         // the scaled difference to -1, 0 or 1. Example: own times 40 and 25 with
                         // SortDirection -1 give Sign(-15) = -1.
                         long olud = Nrmon.Data.MethodTime.Value;
                        long theirs = ozn.Data.MethodTime.Value;
                        if (olud < theirs)
                        {
                            return -1 * SortDirection;
                        }
                        else if ( olud == theirs) // we must have some other sorting value
                        {
                            long agk = Nrmon.Data.OwnTime.Value;
                            long no = ozn.Data.OwnTime.Value;
                            return Math.Sign((agk - no) * SortDirection);
                        }
                        return SortDirection;
		case "columnMinTotalTime":
                        // The min and max columns have no second key, so equal values return 0
                        // whatever SortDirection is.
                        long bless = Nrmon.Data.MethodTime.MinValue;
                        long god = ozn.Data.MethodTime.MinValue;
                        if (bless < god)
                        {
                            return -1 * SortDirection;
                        }
                        else if (bless == god)
                            return 0;

                        return SortDirection;
		case "columnMaxTotalTime":
                        long strengt = Nrmon.Data.MethodTime.MaxValue;
                        long has = ozn.Data.MethodTime.MaxValue;
                        if (strengt < has)
                        {
                            return -1 * SortDirection;
                        }
                        else if (strengt == has)
                            return 0;
                        return SortDirection;

		case "columnAvgTotalTime":
                        // Averages use integer division, so remainders are dropped (MethodTime 10
                        // over 3 calls gives 3). A node with Calls of 0 makes the division throw
                        // DivideByZeroException.
                        long awt = Nrmon.Data.MethodTime.Value / Nrmon.Data.Calls;
                        long zed = ozn.Data.MethodTime.Value / ozn.Data.Calls;
                        if (awt < zed)
                        {
                            return -1 * SortDirection;
                        }
                        else if (awt == zed)
                        {
                            long dur = Nrmon.Data.OwnTime.Value / Nrmon.Data.Calls;
                            long anderer = ozn.Data.OwnTime.Value / ozn.Data.Calls;
                            return Math.Sign((dur - anderer) * SortDirection);
                        }
                        return SortDirection;

		case "columnSumOwnTime":
                      // Own time sorts first here and summed method time breaks ties, the reverse
                      // pairing of columnSumTotalTime.
                      long wem = Nrmon.Data.OwnTime.Value;
                     long wen = ozn.Data.OwnTime.Value;
                     if (wem < wen)
                     {
                         return -1 * SortDirection;
                     }
                     else if (wem == wen)
                     {
                         long man = Nrmon.Data.MethodTime.Value ;
                         long mit = ozn.Data.MethodTime.Value;

                         return Math.Sign((man - mit) * SortDirection);
                     }
                        return SortDirection;

		case "columnMinOwnTime":
                      long blass = Nrmon.Data.OwnTime.MinValue;
                     long gat = ozn.Data.OwnTime.MinValue;
                     if (blass < gat)
                     {
                         return -1 * SortDirection;
                     }
                     else if (blass == gat)
                         return 0;
                     return SortDirection;

		case "columnMaxOwnTime":
                      long baum = Nrmon.Data.OwnTime.MaxValue;
                     long boom = ozn.Data.OwnTime.MaxValue;
                     if (baum < boom)
                     {
                         return -1 * SortDirection;
                     }
                     else if (baum == boom)
                         return 0;
                     return SortDirection;

		case "columnAvgOwnTime":
                     long flt = Nrmon.Data.OwnTime.Value / Nrmon.Data.Calls;
                     long heim = ozn.Data.OwnTime.Value / ozn.Data.Calls;
                     if (flt < heim)
                     {
                         return -1 * SortDirection;
                     }
                     else if (flt == heim)
                     {
                         long tor = Nrmon.Data.MethodTime.Value / Nrmon.Data.Calls;
                         long window = ozn.Data.MethodTime.Value / ozn.Data.Calls;
                          return Math.Sign((tor - window) * SortDirection);
                     }
                     return SortDirection;
		
		case "columnNumberOfCalls":
                    // The call-count columns compare the counts directly with no tie-break, so
                    // equal counts return 0.
                    if (Nrmon.Data.Calls < ozn.Data.Calls)
                                    {
                                        return -1 * SortDirection;
                                    }
                                    else if (Nrmon.Data.Calls == ozn.Data.Calls)
                            return 0;

                        return SortDirection;

		case "columnNumberOfRecursiveCalls":
                    if (Nrmon.Data.RecursiveCalls < ozn.Data.RecursiveCalls)
                                    {
                                        return -1 * SortDirection;
                                    }
                                    else if (Nrmon.Data.RecursiveCalls == ozn.Data.RecursiveCalls)
                            return 0;

                return SortDirection;

		default:
                return 0;
	    }

			// This is reached only from the ID case when x.Id is not smaller: equal ids compare by
			// name, and otherwise x is larger and SortDirection is returned.
			if ( Nrmon.Id == ozn.Id)
            {
                string first = Nrmon.Name;
                string second = ozn.Name;
                return String.Compare(first, second) * SortDirection;
            }
            return SortDirection;
		}
	}
}
