/*
 * Defines what the main window must offer: taking output data, reacting to load events and unit
 * changes, and saving or restoring settings through a configuration file.
 */
using System;

namespace App.Ui
{
    public interface IMainView
    {
        void CleanUp();

        void SetOutputData(global::d.a output);

        void Load_UIUpdate(Object sender, EventArgs e);

        void ProcessUnitChange(double unitSelector, string newValue);

        void LoadUISettings(string configFile);

        void SaveUISettings(string configFile);
    }
}
