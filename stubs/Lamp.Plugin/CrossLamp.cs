// Stand-in for the Lamp.Plugin package (not served): the device's flashlight. It keeps the
// lamp's state and prints each change.
using System;
using Lamp.Plugin.Abstractions;

namespace Lamp.Plugin.Abstractions
{
    public interface ILamp
    {
        void TurnOn();
        void TurnOff();
    }
}

namespace Lamp.Plugin
{
    public static class CrossLamp
    {
        static readonly ILamp _Current = new Lamp();

        public static ILamp Current
        {
            get { return _Current; }
        }

        class Lamp : ILamp
        {
            public bool IsOn { get; private set; }

            public void TurnOn()
            {
                IsOn = true;
                Console.WriteLine("[flashlight] on");
            }

            public void TurnOff()
            {
                IsOn = false;
                Console.WriteLine("[flashlight] off");
            }
        }
    }
}
