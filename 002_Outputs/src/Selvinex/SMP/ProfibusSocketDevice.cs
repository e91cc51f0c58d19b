/*
 * Holds per-slave state for a Profibus socket: the slave, a list of byte-array fragments, an
 * expiration time, output and input buffers, a counter, a state byte and a position. It has no
 * behaviour of its own, so other code reads and writes these properties.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Selvinex.Common;
using Selvinex.IO;

namespace Selvinex.SMP
{
    class ProfibusSocketDevice
    {
        public ProfibusSocketDevice(ProfibusSlave slave)
        {
            Slave = slave;
            Fragments = new List<byte[]>();
            // Expiration starts at the latest representable time, so it is in effect unset until
            // someone assigns it.
            Expiration = System.DateTime.MaxValue;
        }

        public ProfibusSlave Slave { get; private set; }

        public List<byte[]> Fragments { get; private set; }

        public System.DateTime Expiration { get; set; }

        public byte[] Output { get; set; }

        public byte[] Input { get; set; }

        public byte Counter { get; set; }

        public byte State { get; set; }

        public int Position { get; set; }
    }
}
