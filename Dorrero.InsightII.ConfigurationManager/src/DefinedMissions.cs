/*
 * Builds an in-memory list of mission operations from a mission definition file and looks them up
 * by name, numeric ID or expected file type. PopulateMissions fills the list: it reads the file
 * through MDFDataProvider and turns each operation into a MissionOperation. Each one starts with a
 * StartOperation command, followed by one command per recognised command detail; an operation with
 * any unrecognised detail is dropped. The lookups only read the list, so they find nothing until
 * PopulateMissions has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorrero.InsightII.Schema.MDFSchema;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.ConfigurationManager.MissionCommands;

namespace Dorrero.InsightII.ConfigurationManager
{
    public class DefinedMissions
    {
        /// <summary>
        /// Created on the first read of Instance, but the constructor is public, so other instances
        /// can exist, each with its own separate list.
        /// </summary>
        private static DefinedMissions _instance = null;
        public static DefinedMissions Instance
        {
            get { return (_instance ?? (_instance = new DefinedMissions())); }
        }

        /// <summary>
        /// Filled only by PopulateMissions, in the order the operations appear in the file.
        /// </summary>
        private List<MissionOperation> _definedMissions = new List<MissionOperation>();

        public DefinedMissions()
        {
                                                                               
        }

        public MissionOperation this[string operationName]
        {
            get
            {
                // Linear scan that returns the first match, or null when no name matches.
                foreach (MissionOperation missionPath in _definedMissions)
                {
                    // Both sides are trimmed but compared case-sensitively, so " Boot " matches
                    // "Boot" but "boot" does not. A null operationName throws here.
                    if (operationName.Trim() == (missionPath).OperationName.Trim())
                    {
                        return missionPath;
                    }
                }
                return null;
            }
        }

        public List<MissionOperation> Missions { get { return _definedMissions; } }

        /// <summary>
        /// Creates collection of mission operations from the mission file
        /// </summary>
        /// <param name="missionFilePath"></param>
        public void PopulateMissions(string missionFilePath)
        {
            LogWriter.Write(LogWriter.Level.DEBUG, "IN: DefinedMissions - PopulateDefinedMissions()");
             
            // Loads at most once: after any operation has been kept, later calls return at once,
            // even with a different path. If the first file produced no operations, a later call
            // reads again.
            if (_definedMissions != null && _definedMissions.Count > 0)
            {
                return;
            }

			// Check to see if the file exists
            if (System.IO.File.Exists(missionFilePath))
            {
                // Validate the Mission File to make sure it's a valid file to use
                MDFDataProvider.ValidateMDF(missionFilePath);
            }

            BST objBST = MDFDataProvider.GetBSTData(missionFilePath);
            MissionCommand command;
            MissionOperation missionOp;
            MissionFatality fatalStatus;

            foreach (BSTMissionOperation missionOper in objBST.MissionOperations)
            {
                // The schema's boolean flag is mapped onto the MissionFatality value used by the
                // commands.
                if (missionOper.IsFatal)
                {
                    fatalStatus = MissionFatality.FATAL;
                }
                else
                {
                    fatalStatus = MissionFatality.NON_FATAL;
                }

                // When the file gives no expected file type, BSTFileType.NONE is used. Enum.Parse
                // converts by member name, so it throws if the schema name has no matching member.
                if (missionOper.ExpectedFileTypeSpecified)
                {
                    missionOp = new MissionOperation(
                        missionOper.OperationID, 
                        missionOper.OperationShortDescription,
                        fatalStatus,
                        (MissionExecutionPermission)Enum.Parse(typeof(MissionExecutionPermission), missionOper.MissionExecutionPermission.ToString()),
                        (BSTFileType)Enum.Parse(typeof(BSTFileType), missionOper.ExpectedFileType.ToString()),
                        missionOper.OperationDescription);
                }
                else
                {
                    missionOp = new MissionOperation(
                        missionOper.OperationID,
                        missionOper.OperationShortDescription,
                        fatalStatus,
                        (MissionExecutionPermission)Enum.Parse(typeof(MissionExecutionPermission), missionOper.MissionExecutionPermission.ToString()),
                        BSTFileType.NONE,
                        missionOper.OperationDescription);
                }

                // The StartOperation is always the first command, ahead of every command read from
                // the file, and carries the operation's fatality and permission.
                command = new StartOperation(missionOper.OperationID, missionOper.OperationShortDescription, null, null, string.Empty, missionOp.Fatality, missionOp.Permission);
                missionOp.AddCommand(command);

                foreach (BSTMissionOperationMission_Command missionCommands in missionOper.MissionCommands)
                {
                    
                    // Reset for each detail so that a type matching none of the branches below
                    // leaves command null.
                    command = null;
                    missionCommands.CommandDetails.Item.GetType();
                    if (missionCommands.CommandDetails.Item is BSTMissionOperationMission_CommandCommandDetailsCMD_ReadFileDoubleIndirect)
                    {
                        var crfdi = missionCommands.CommandDetails.Item as BSTMissionOperationMission_CommandCommandDetailsCMD_ReadFileDoubleIndirect;
                        // The object ID bytes are read as a UInt16 from offset 0. The file type is
                        // converted by name, as above.
                        command = new ReadFileDoubleIndirect(missionOp.Fatality, CustomBitConverter.ToUInt16(crfdi.ObjectId,0), crfdi.PrimaryIndex, crfdi.SecondaryIndex, (BSTFileType)Enum.Parse(typeof(BSTFileType), crfdi.FileType.ToString()));
                    }
                    else if (missionCommands.CommandDetails.Item is BSTMissionOperationMission_CommandCommandDetailsCMD_UpdateFirmware)
                    {
                        var cmdDet = missionCommands.CommandDetails.Item as BSTMissionOperationMission_CommandCommandDetailsCMD_UpdateFirmware;
                        // Only the two asset IDs come from the file. The remaining numeric
                        // arguments are 0 and the string argument is empty.
                        command = new UpdateFirmware(missionOp.Fatality, 0, CustomBitConverter.ToUInt16(cmdDet.Asset_ID,0), CustomBitConverter.ToUInt16(cmdDet.FirmwareAsset_ID,0), 0, String.Empty);
                    }
                    else if (missionCommands.CommandDetails.Item is BSTMissionOperationMission_CommandCommandDetailsCMD_Wait)
                    {
                        var cmdDet = missionCommands.CommandDetails.Item as BSTMissionOperationMission_CommandCommandDetailsCMD_Wait;
                        // A Wait takes only the delay, not the operation's fatality.
                        command = new Wait(cmdDet.Delay);
                    }
                    else if (missionCommands.CommandDetails.Item is BSTMissionOperationMission_CommandCommandDetailsCMD_WriteFileToObjectID)
                    {
                        var cmdDet = missionCommands.CommandDetails.Item as BSTMissionOperationMission_CommandCommandDetailsCMD_WriteFileToObjectID;
                        // Only the object ID comes from the file; both remaining numeric arguments
                        // are 0.
                        command = new WriteFileToObjectID(missionOp.Fatality, CustomBitConverter.ToUInt16(cmdDet.ObjectID,0), 0, 0);
                    }
                    else if (missionCommands.CommandDetails.Item is BSTMissionOperationMission_CommandCommandDetailsCMD_WriteValueToIndex)
                    {
                        var cmdDet = missionCommands.CommandDetails.Item as BSTMissionOperationMission_CommandCommandDetailsCMD_WriteValueToIndex;
                        command = new WriteValueToIndex(missionOp.Fatality, CustomBitConverter.ToUInt16(cmdDet.ObjectID,0), cmdDet.IndexID, cmdDet.IndexData);
                    }

                    if (command != null)
                    {
                        missionOp.Commands.Add(command);
                    }
                    else
                    {
                        // An unrecognised command discards the whole operation. The break skips
                        // its remaining commands, and the null check below keeps it out of the
                        // list.
                        missionOp = null;
                        break;
                    }
                }

                if(missionOp != null)
                {
                    _definedMissions.Add(missionOp);
                }
            }

            LogWriter.Write(LogWriter.Level.DEBUG, "OUT: DefinedMissions - PopulateDefinedMissions()");

        }

        

        public MissionOperation GetMissionOperation(UInt16 operationID)
        {
            MissionOperation missionOp = null;
            // Linear search by numeric ID; the first match wins, and null is returned when none
            // match.
            if (_definedMissions != null)
            {
                foreach (MissionOperation operation in _definedMissions)
                {
                    if (operation.OperationID == operationID)
                    {
                        missionOp = operation;
                        break;
                    }
                }
            }
            return missionOp;
        }

        public List<MissionOperation> GetMissionOperations(BSTFileType fileType)
        {
            // A new list is built on each call, so changing it does not affect the defined
            // missions. It is empty when no operation qualifies.
            List<MissionOperation> operations = new List<MissionOperation>();
            foreach (MissionOperation mo in _definedMissions)
            {
                // Operations that expect no file are skipped whatever fileType is requested.
                if(mo.IsFileExpected)
                {
                    if(mo.FileType == fileType)
                    {
                        operations.Add(mo);
                    }
                }
            }

            return operations;
        }

    }
}
