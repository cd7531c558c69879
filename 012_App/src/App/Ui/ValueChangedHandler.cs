/*
 * Defines a callback that reports a change by unsigned index, and a struct of eight unsigned
 * values grouped as four numbered pairs.
 */
using System;

namespace App.Ui
{
    public delegate void ValueChangedHandler(object sender, uint index);

    public struct ValuePairs
    {
        public UInt32 ValueA1;

        public UInt32 ValueA2;

        public UInt32 ValueB1;

        public UInt32 ValueB2;

        public UInt32 ValueC1;

        public UInt32 ValueC2;

        public UInt32 ValueD1;

        public UInt32 ValueD2;
    }
}
