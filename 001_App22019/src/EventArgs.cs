/*
 * Event arguments carrying one read-only value of type t, set once in the constructor.
 */
using System;

namespace App2_2019
{
    public class EventArgs<t> : EventArgs
    {
        public t Data { get; }
        public EventArgs(t data)
        {
            Data = data;
        }
    }
}
