/*
 * Drives the title screen. It switches between a language canvas and a main canvas, stores the
 * chosen language suffix in GameController's static field for later scenes, and keeps a second
 * audio clip going.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public GameObject languajeCanvas;
    public GameObject mainCanvas;
    public Button playBtn;
    public Sprite playES;

    // Use this for initialization
    void Start () {
    
    }

    // Update is called once per frame
    void Update () {
    
        // When neither of the object's first two AudioSources is playing, the second one is
        // restarted, so it follows on once the first has finished.
        if(!GetComponents<AudioSource>()[0].isPlaying && !GetComponents<AudioSource>()[1].isPlaying)
        {
            GetComponents<AudioSource>()[1].Play();
        }
    }

    public void GoMain()
    {
        languajeCanvas.SetActive(false);
        mainCanvas.SetActive(true);
    }
    public void SelectLang(string languaje)
    {
        GameController.languaje = languaje;
        // Only the "-es" suffix swaps the play button's sprite; any other suffix keeps the default
        // image.
        if(languaje == "-es")
        {
            playBtn.image.sprite = playES;
        }
        GoMain();
    }
    public void GoLangScreen()
    {
        languajeCanvas.SetActive(true);
        mainCanvas.SetActive(false);
    }
    public void Play()
    {
        Application.LoadLevel(1);
    }
}
