/*
 * Holds a unit name paired with its numeric value.
 */
using velnotec.SpeedTrace.TraceProcessing;

namespace App.Ui
{
    public class UnitData
    {
        public string UnitName;
        public double UnitValue;

        public UnitData()
        {
        }
    }
}
