using System;
using System.Collections.Generic;
using Dorrero.InsightII.Utilities;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Represents the actuator asset file configuration.
    /// </summary>
    [Serializable]
    public sealed class AssetFile : IEnumerable<ActuatorObject>, IDeserializationCallback
    {
        #region Instance Fields

        /// <summary>
        /// Lookup map by object Id. It is NonSerialized and rebuilt in OnDeserialization from
        /// _actuatorObjects, which is the serialized source of truth.
        /// </summary>
        [NonSerialized]
        private Dictionary<UInt16, ActuatorObject> _mapActuatorObjects = new Dictionary<ushort, ActuatorObject>();

        private List<ActuatorObject> _actuatorObjects = new List<ActuatorObject>();

        #endregion Instance Fields

        #region Constructor

        internal AssetFile()
        {

        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the ID of the Calibration object.
        /// </summary>
        public UInt16 CalibrationFileID { get; internal set; }

        /// <summary>
        /// Gets the Asset file id.
        /// </summary>
        public UInt16 AssetID { get; internal set; }

        /// <summary>
        /// Gets the ID of the asset file.
        /// </summary>
        public UInt16 ID { get; internal set; }

        /// <summary>
        /// Retrieves the actautor object with the specified 
        /// object ID. Returns null if the actuator object could 
        /// not be found.
        /// </summary>
        /// <param name="objectID">Represents the object id to query for.</param>
        /// <returns>Returns <see cref="ActuatorObject"/> for the given object
        /// id.
        /// </returns>
        public ActuatorObject this[UInt16 objectID]
        {
            get
            {
                ActuatorObject actuatorObject = null;
                // An unknown ID returns null instead of throwing.
                _mapActuatorObjects.TryGetValue(objectID, out actuatorObject);

                return actuatorObject;
            }
        }

        /// <summary>
        /// Gets a collection of <see cref="ActuatorObject"/> supported by this file.
        /// </summary>
        public ReadOnlyCollection<ActuatorObject> ObjectCollection
        {
            get
            {
                return _actuatorObjects.AsReadOnly();
            }
        }

        #endregion Properties

        #region Method

        internal void AddObject(ActuatorObject actuatorObject)
        {
            // Duplicates are not rejected. The list keeps every object, while the map keeps the
            // last one per Id, so the indexer and enumeration can differ. A null object is
            // appended to the list before Id throws NullReferenceException.
            _actuatorObjects.Add(actuatorObject);
            _mapActuatorObjects[actuatorObject.Id] = actuatorObject;
        }

        #endregion Method

        #region Overriden

        public override int GetHashCode()
        {
            // The hash depends only on ID. ID is internally settable, so changing it while the
            // instance sits in a hash-based collection makes the entry unreachable.
            return ID.GetHashCode();
        }

        #endregion Overriden

        #region IDeserializationCallback Members

        public void OnDeserialization(object sender)
        {
            // Field initializers do not run on deserialization, so the map is null here and must
            // be recreated. The last object per Id wins, as in AddObject.
            _mapActuatorObjects = new Dictionary<ushort, ActuatorObject>();
            foreach (ActuatorObject asset in _actuatorObjects)
            {
                _mapActuatorObjects[asset.Id] = asset;
            }
        }

        #endregion IDeserializationCallback Members

        #region IEnumerable<ActuatorObject> Members

        public IEnumerator<ActuatorObject> GetEnumerator()
        {
            // Enumerates in insertion order, duplicates included.
            return _actuatorObjects.GetEnumerator();
        }

        #endregion IEnumerable<ActuatorObject> Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _actuatorObjects.GetEnumerator();
        }

        #endregion IEnumerable Members
    }
}
