using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public Text score;
    public static bool gameover;
    /// <summary>
    /// Static so the suffix chosen in the menu carries into the next scene.
    /// </summary>
    public static string languaje;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
