/*
 * Holds one protocol string in a serializable class with a plain property.
 */
using System;

namespace Protocol.Base
{
    [Serializable]
    public class CommonProtocol
    {
        /// <summary>
        /// Starts as null until the setter assigns it.
        /// </summary>
        private string protocol;

        public string Protocol
        {
            get => protocol;
            set => protocol = value;
        }
    }
}
