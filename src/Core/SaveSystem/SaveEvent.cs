/*
 * Collects serialized data from saveable objects registered by ID into one braced key:value text,
 * and routes loaded text back to them. Loading goes SetLoadedData, which splits the text and
 * builds the reference list, then SendData, which reads the version entry and hands every other
 * entry to its listener, then FinishLoad. A listener that registers after SendData gets its entry
 * at once. ResetGame clears that state and resets every listener.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RG.Utils;
using UnityEngine;

namespace RG.Core.SaveSystem{
	[CreateAssetMenu(
		fileName = "SaveEventList", 
		menuName = "RGCore/Save System/Create save event")]
	public class SaveEvent: ScriptableObject{

		[SerializeField]
		private string _dataTag;

		[SerializeField]
		private bool _addSaveFileVersion = true;

		[SerializeField]
		private bool _useEncryption = true;

		[SerializeField]
		private int _saveVersion = 1; //Used on savefiles

		[SerializeField]
		private ObjectsReferenceList _objectsReferenceList;

		private const string SAVE_FILE_VERSION = "SAVE_VERSION";
		/// <summary>
		/// SaveVersion reports this default, not the serialized _saveVersion, until SendData meets
		/// a SAVE_VERSION entry.
		/// </summary>
		private int _actualSaveVersion = 4; //Holds the version read from the loaded save file.

		private bool _saveLoaded = false;
		private Dictionary<string, ISaveable> _observators = new Dictionary<string, ISaveable>();
		private Dictionary<string, string> _loadedData;
        
        public int SaveVersion{
            get{ return _actualSaveVersion; }
        }

        public bool UseEncryption{
            get{ return _useEncryption; }
        }

        public string DataTag {
            get { return _dataTag; }
        }

		public void RegisterListener(ISaveable observer){
			if(_observators == null){
				_observators = new Dictionary<string, ISaveable>();
			}

			// Runs before the duplicate check, so a rejected duplicate is still reset.
			observer.ResetData();

			if(!_observators.ContainsKey(observer.ID)){
				_observators.Add(observer.ID, observer);

				// Only after SendData has run; listeners registered earlier receive their data
				// from SendData instead.
				if(_loadedData != null && _loadedData.ContainsKey(observer.ID) && _saveLoaded){
					observer.Deserialize(_loadedData[observer.ID]);
				}
			}else{
				Debug.LogError("There is an object with this ID: "+observer.ID);
			}
		}

		public void UnregisterListener(ISaveable observer){
			_observators.Remove(observer.ID);
		}

		public void SetLoadedData(string jsonData){
			_loadedData = JSONUtilities.SplitJSON(jsonData);

			if(_objectsReferenceList != null){
				_objectsReferenceList.Build();
			}
		}

		public UnityEngine.Object GetReferenceObjectByID(string id){
			return _objectsReferenceList.GetReferenceObjectByGUID(id);
        }


		public string CollectData(){
			StringBuilder JSONBuilder = new StringBuilder();
			JSONBuilder.Append("{");
			foreach(KeyValuePair<string, ISaveable> _o in _observators){
				JSONBuilder.Append(_o.Key);
				JSONBuilder.Append(":");
				JSONBuilder.Append(_o.Value.Serialize());
				JSONBuilder.Append(",");
			}

			if(_addSaveFileVersion){
				// With _saveVersion 1 this appends SAVE_VERSION:{"Version":1}, with the key
				// unquoted like the listener keys above.
				string version = SAVE_FILE_VERSION + ":{\"Version\":" + _saveVersion + "},";
				JSONBuilder.Append(version);
			}

			//Remove the last comma and add the braket to ensure a correctly formated JSON
			if(JSONBuilder[JSONBuilder.Length - 1] == ','){
				JSONBuilder.Remove(JSONBuilder.Length - 1, 1);
			}
			JSONBuilder.Append("}");

			return JSONBuilder.ToString();
		}

		public void SendData(){
			_saveLoaded = true;

          // SetLoadedData must have been called first, since _loadedData is only assigned there.
          foreach (KeyValuePair<string, string> _o in _loadedData) {
				//Check save version
				if(_o.Key == SAVE_FILE_VERSION){
					SaveVersionWrapper version = JsonUtility.FromJson<SaveVersionWrapper>(_o.Value);
					_actualSaveVersion = version.Version;
				}else if(_observators.ContainsKey(_o.Key)){
					// Entries without a listener are skipped but stay in _loadedData for later
					// registration.
					_observators[_o.Key].Deserialize(_o.Value);
				}
			}
		}

		/// <summary>
		/// The reference list built in SetLoadedData is what GetReferenceObjectByID reads, so
		/// lookups belong before this call.
		/// </summary>
		public void FinishLoad(){
			if(_objectsReferenceList != null){
				_objectsReferenceList.Destroy();
			}
		}

		public void ResetGame(){
			_saveLoaded = false;
			foreach(KeyValuePair<string, ISaveable> _o in _observators){
				_o.Value.ResetData();
			}
		}

		internal struct SaveVersionWrapper{
			public int Version;
		}
	}
}
