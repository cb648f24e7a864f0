/*
 * Builds a mission command that waits for a given duration. GetBytes writes the opcode and then
 * the duration's bytes, stores the result in the inherited _missionCommand, and returns what the
 * base GetBytes produces.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager.MissionCommands
{
    [Serializable()]
    class Wait : MissionCommand
    {
        /// <summary>
        /// Command to wait
        /// </summary>
        /// <param name="waitDuration">Wait duration</param>
        public Wait(uint waitDuration)
        {

            _opCode = 0x77;
            _waitDuration = waitDuration;

        }

        private uint _waitDuration;
        public override byte[] GetBytes()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_opCode);
            // The byte order comes from CustomBitConverter rather than from BinaryWriter's own
            // uint overload.
            writer.Write(CustomBitConverter.GetBytes(_waitDuration));

            _missionCommand = stream.ToArray();
            writer.Close();
            stream.Close();

            return base.GetBytes();
        }
    }
}
