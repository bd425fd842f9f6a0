/*
 * Contract for an editor module that exposes a display name and a color and draws its own GUI.
 */
using UnityEngine;

public interface IAssetEditorModule 
{
	string moduleName { get; }
	Color color { get; }
	
	void OnGUI();
}
