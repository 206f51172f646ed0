/*
 * Editor-side companion that holds its own MachineSettingsData and reads or writes it as XML at
 * Assets/Content/<tag>/MachineSettings.xml, the same path MachineSettings uses outside play mode.
 * The tag comes from a MachineSettings component on the same GameObject. Without that component,
 * or with an empty tag, Save and Load log a message and return without touching the file or the
 * data. Load replaces machineSettingsData as a whole, and Save overwrites the file with it.
 */
namespace MelriRia {
	using UnityEngine;
	using System.Xml.Serialization;
	using System.IO;

	public class MachineSettingsEditor : MonoBehaviour {
		public MachineSettingsData machineSettingsData;
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {

		}
		/// <summary>
		/// Returns string.Empty when the sibling component is absent, so the callers' IsNullOrEmpty
		/// check covers both a missing component and a missing tag.
		/// </summary>
		private string readMachineTag(){
			MachineSettings ms = GetComponent<MachineSettings>();
			string machineTag = string.Empty;
			if(ms != null){
				machineTag = ms.MACHINE_TAG;
			}
			return machineTag;
		}
		public void Save(){
			string machineTag = readMachineTag();
			if(string.IsNullOrEmpty(machineTag)){
				Debug.Log("Can't save the machine settings, machineTag is not defined.");
				return;
			}
			// The tag is put into the path as given, so its folder must already exist under
			// Assets/Content.
			string settingsPath = string.Format("Assets/Content/{0}/MachineSettings.xml", machineTag);
			Debug.Log(string.Format("Saving machine settings to {0}", settingsPath));
			XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
			StreamWriter writer = new StreamWriter(settingsPath);
			serializer.Serialize(writer, machineSettingsData);
			writer.Close();
		}
		public void Load(){
			string machineTag = readMachineTag();
			if(string.IsNullOrEmpty(machineTag)){
				Debug.Log("Can't load the machine settings, machineTag is not defined.");
				return;
			}
			string settingsPath = string.Format("Assets/Content/{0}/MachineSettings.xml", machineTag);
			Debug.Log(string.Format("Loading machine settings from {0}", settingsPath));
			XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
			// Throws if the file does not exist; the stream is closed on a deserialization error
			// too.
			using(StreamReader reader = new StreamReader(settingsPath)) {
				machineSettingsData = (MachineSettingsData)serializer.Deserialize(reader);
			}
		}
	}
}
