// Stand-in for UniSWF's MovieClipBehaviour: the component whose stage holds a display list of
// movie clips; it draws nothing.
using UnityEngine;

public class MovieClipBehaviour : MonoBehaviour
{
	public pumpkin.display.Stage stage = new pumpkin.display.Stage();
}
