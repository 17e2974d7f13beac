/*
 * Runs a conversation scene driven by UI button callbacks and a per-frame state machine. TalkTo
 * and Examine load a language-specific text resource, split it on '#', and set flags that Update
 * reads. Update then walks the entries token by token, or waits for a Fire1 release. The flags
 * dialoging, examining, ending and writingEnding gate one another, and dialogIndex is shared
 * between dialogue playback and typing out the ending. Once every character has been visited, the
 * play button leads through Examine("PLAYTIME") to a song choice. PlaySong then cross-fades to an
 * ending that Update types out, followed by the credits.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

public class UIManager : MonoBehaviour {

	/// <summary>
	/// Token markers in the dialogue files. Update compares each trimmed entry against them, and
	/// NAME and TEXT also consume the entry that follows as their value.
	/// </summary>
	const string speakingName = "NAME";
	const string dialog = "TEXT";
    const string endDialog = "END";
    const string exitScene = "EXIT";
    const string exitGATO = "EXITGATO";

    //Other GameObjects
	public GameObject groupOfPeople;
	public GameObject UIDialog;
	public GameObject otherCharacter;
    public GameObject enviromentObjects;
    public Sprite cabra;
    public Button gatoBtn;
    public Button zorroBtn;
    public Button chanchoBtn;
    public Button conejoBtn;
    public Button ciervoBtn;
    public Button cabraBtn;
    public Button playTime;

    //Audio
    public AudioClip gatoSound;
    public AudioClip zorroSound;
    public AudioClip chanchoSound;
    public AudioClip conejoSound;
    public AudioClip ciervoSound;
    public AudioClip songFire;
    public AudioClip songEarth;
    public AudioClip songWater;
    public AudioClip songYoddeling;
    public AudioClip mainClip;

    //Pues las imagenes de los finales
    public Image fadeINChar;
    public Image fadeOUTchar;
    public Image fadingBackground;
    public Image bigGoat;
    public Image theEndImg;

    //Las canciones
    public Text song1;
    public Text song2;
    public Text song3;

    //Otros personajes
    public Sprite oldBard;              //el de water
    public Sprite youngBard;            //el de fire

    //textos de fin de juego
    public Text endingText;
    public Text decisionText;
    string endingString;
    /// <summary>
    /// Per-character visit counts. The cat's count goes up to 3 and the others go up to 1. Each
    /// count picks the starting section of that character's next conversation. When all five are
    /// non-zero, ending a dialogue shows the playTime button.
    /// </summary>
    int contadorGato, contadorZorro, contadorChancho, contadorConejo, contadorCiervo;
	//Flags
	bool dialoging;
    bool examining;
	//Text stuff
	string[] dialogArray;
	public Text dialogText;
	public Text pjhablandoText;
	int dialogIndex;
    /// <summary>
    /// Set when a TEXT entry is shown, or one frame into examining, and cleared by a Fire1 release,
    /// so playback pauses until the player clicks.
    /// </summary>
    bool waitingFlag;
    /// <summary>
    /// Set once the song choice is on screen; from then on Update, TalkTo and Examine do nothing.
    /// </summary>
    bool ending;
    bool writingEnding;

    //AudioSource
    AudioSource mySource;
    AudioSource soundSource;

    // Use this for initialization
	void Start () {
        waitingFlag = false;
        dialoging = false;
        examining = false;
        // The object needs at least two AudioSources: index 0 carries music and index 1 carries
        // the short character sounds.
        mySource = GetComponents<AudioSource>()[0];
        soundSource = GetComponents<AudioSource>()[1];
        // Defaults to "-es" when this scene starts without the menu having set a language, so
        // resource names still resolve.
        if(GameController.languaje == null)
        {
            GameController.languaje = "-es";
        }
        contadorGato = contadorZorro = contadorChancho = contadorConejo = contadorCiervo = 0;
	}

	// Update is called once per frame
	void Update () {

        //si tiene que escribir la historia final
        if (writingEnding)
        {
            // Appends one character per frame, so a 300-character ending needs 300 frames to
            // appear in full.
            if (dialogIndex < endingString.Length)
            {
                endingText.text += endingString[dialogIndex];
                dialogIndex++;
            }
            else if (Input.GetButtonUp("Fire1"))
            {
                dialogIndex = 0;
                endingString = "Doe, Alex - Background & UI graphics\n\nRivera, Sam - Music composition\n\nMoreno, Kim (as Kimi) - Character graphics\n\nCastro, Lee - Writing\n\nSilva, Pat - Programming";
                theEndImg.gameObject.SetActive(true);
                endingText.text = string.Empty;
                endingText.horizontalOverflow = HorizontalWrapMode.Overflow;
            }
            return;
        }

        //si ya esta en la canción y va a tocar algun boton mas que no sea la canción, ignorarlo
        if (ending)
        {
            return;
        }

        // Handles at most one token per frame. Example: with entries [x, NAME, Fox, TEXT, Hi, END]
        // and dialogIndex 1, frame one sets the speaker and moves to 3. Frame two shows "Hi",
        // moves to 4 and waits. A click moves to 5, and the next frame's END closes the dialogue.
        if (dialoging)
		{
			//Lee hasta que encuentra la primera instrucción
			switch(dialogArray[dialogIndex].Trim(new char[] { '\r', '\n' })){
			//NAME
			case speakingName:
			dialogIndex++;
			pjhablandoText.text = dialogArray[dialogIndex];
			dialogIndex++;
			break;
				//TEXT
				case dialog:
					dialogIndex++;
                    dialogText.text = dialogArray[dialogIndex];
					waitingFlag = true;
				break;
                case exitScene:
                    dialogIndex++;
                    otherCharacter.SetActive(false);
                    break;
                case exitGATO:
                    dialogIndex++;
                    otherCharacter.SetActive(false);
                    gatoBtn.gameObject.SetActive(false);
                    break;
                //END
				case endDialog:
                // The goat's conversation ends by hiding the big goat and switching the music
                // source from the yodel back to mainClip.
                if (bigGoat.gameObject.activeSelf)
                {
                    mySource.Stop();
                    mySource.clip = mainClip;
                    mySource.Play();
                    bigGoat.gameObject.SetActive(false);
                }
				dialogText.text = string.Empty;
				pjhablandoText.text = string.Empty;
				dialoging = false;	
				UIDialog.SetActive(false);
				groupOfPeople.SetActive(true);
                enviromentObjects.SetActive(true);
				dialogIndex = 0;
                if (contadorChancho != 0 && contadorCiervo != 0 && contadorConejo != 0 && contadorGato != 0 && contadorZorro != 0)
                {
                    playTime.gameObject.SetActive(true);
                }
				break;
			// Plain text entries fall here and change nothing, so the shown line stays until a
			// click advances past it.
			default:
				
			break;
			}


			if (Input.GetButtonUp("Fire1") && waitingFlag)
			{
				dialogIndex++;
				waitingFlag = false;
			}

		}

        // The first examining frame only arms waitingFlag and returns, so a click is accepted only
        // from the following frame on.
        if(examining)
        {
            if(!waitingFlag)
            {
                waitingFlag = true;
                return;
            }

            if (Input.GetButtonUp("Fire1") && waitingFlag)
            {
                examining = false;
                UIDialog.SetActive(false);
                groupOfPeople.SetActive(true);
                enviromentObjects.SetActive(true);
                waitingFlag = false;
            }
        }

	}


	//FUNCTIONS
	public void TalkTo(string personaje)
	{
        if (ending || examining)
        {
            return;
        }

		// Only the goat is refused while a dialogue runs; other characters can start a new
		// conversation over the current one.
		if(personaje == "CABRA")
		{
			if( dialoging || examining)
			{
				return;
			}
		}
        playTime.gameObject.SetActive(false);
		groupOfPeople.SetActive(false);
		UIDialog.SetActive(true);
		otherCharacter.SetActive(true);


        // Holds the count from before this visit. Example: the cat's first visit reads 0 and
        // starts at entry 1; the second reads 1 and jumps past SECOND. Because the cap is 3, the
        // fourth and later visits repeat the FOURTH section. Other characters cap at 1, so every
        // visit after the first uses SECOND.
        int contador = 0;
        switch (personaje)
        {
            case "GATO":
                otherCharacter.GetComponent<Image>().sprite = gatoBtn.image.sprite;
                contador = contadorGato;
                //enciendo un contador de dialogos
                if (contadorGato < 3)
                {
                    contadorGato++;
                }
                soundSource.clip = gatoSound;
                soundSource.Play();
                break;
            case "ZORRO":
                otherCharacter.GetComponent<Image>().sprite = zorroBtn.image.sprite;
                contador = contadorZorro;
                if (contadorZorro < 1)
                {
                    contadorZorro++;
                }
                soundSource.clip = zorroSound;
                soundSource.Play();
                break;
            case "CHANCHO":
                otherCharacter.GetComponent<Image>().sprite = chanchoBtn.image.sprite;
                contador = contadorChancho;
                if (contadorChancho < 1)
                {
                    contadorChancho++;
                }
                soundSource.clip = chanchoSound;
                soundSource.Play();
                break;
            case "CIERVO":
                otherCharacter.GetComponent<Image>().sprite = ciervoBtn.image.sprite;
                contador = contadorCiervo;
                if (contadorCiervo < 1)
                {
                    contadorCiervo++;
                }
                soundSource.clip = ciervoSound;
                soundSource.Play();
                break;
            case "CONEJO":
                otherCharacter.GetComponent<Image>().sprite = conejoBtn.image.sprite;
                contador = contadorConejo;
                if (contadorConejo < 1)
                {
                    contadorConejo++;
                }
                soundSource.clip = conejoSound;
                soundSource.Play();
                break;
            // The goat has no counter, so contador stays 0 and its dialogue always starts at entry
            // 1. Its music replaces the current clip until END restores mainClip.
            case "CABRA":
                Yodelling();
                otherCharacter.SetActive(false);
                bigGoat.gameObject.SetActive(true);
                break;
            default:
                break;
        }

        // Builds names such as "dialogGATO-es" from the character key and the language suffix.
        TextAsset textAssetFile = Resources.Load("dialog" + personaje + GameController.languaje, typeof(TextAsset)) as TextAsset;
		dialogArray = StringToLines(textAssetFile.text);
		// Resizes the portrait to the sprite assigned above.
		otherCharacter.GetComponent<Image> ().SetNativeSize ();
        //arranca por el primer dialogo
        switch (contador)
        {
            case 0:
                dialogIndex = 1;
                break;
            case 1:
                dialogIndex = LocateSecond();
                break;
            case 2:
                dialogIndex = LocateThird();
                break;
            case 3:
                dialogIndex = LocateFourth();
                break;
        }
        dialoging = true;
	}
    /// <summary>
    /// Refused during the ending or a dialogue. The key is looked up in the language's ObjectLists
    /// file, and the entry after the matching key becomes the description.
    /// </summary>
    public void Examine(string objeto)
    {
        if (ending || dialoging)
        {
            return;
        }
        groupOfPeople.SetActive(false);
        UIDialog.SetActive(true);
        otherCharacter.SetActive(false);
        enviromentObjects.SetActive(false);
        dialogIndex = 0;

        TextAsset textAssetFile = Resources.Load("ObjectLists" + GameController.languaje, typeof(TextAsset)) as TextAsset;
        dialogArray = StringToLines(textAssetFile.text);

        examining = true;
        pjhablandoText.text = "Bardove";
        for (int i = 0; i < dialogArray.Length; i++)
        {
            if (dialogArray[i].Trim(new char[] { '\r', '\n' })==objeto)
            {
                dialogText.text = dialogArray[i + 1];
                //Cuando este viendo los instrumentos
                if(objeto == "PLAYTIME")
                {
                    UIDialog.SetActive(false);
                    //estarian seteando los textos de las 3 opciones/
                    decisionText.text = dialogArray[i + 1];
                    song1.text = dialogArray[i + 2];
                    song2.text = dialogArray[i + 3];
                    song3.text = dialogArray[i + 4];
                    ending = true;
                }
                break;
            }
        }

    }
	/// <summary>
	/// Splits only on '#', so entries keep their surrounding line breaks. Most callers trim '\r'
	/// and '\n' before comparing, while the Locate methods match a trailing "\r\n" exactly.
	/// </summary>
	string[] StringToLines(string file)
	{
		file.Trim();
		string[] split = Regex.Split(file, "#");
		return split;
	}

    public void Restart()
    {
        Application.LoadLevel(0);
    }

    /// <summary>
    /// 1 plays the water song with oldBard fading in, 2 plays the earth song with no incoming
    /// character, and 3 plays the fire song with youngBard. The ending text is then loaded, and
    /// Update starts typing it because writingEnding is set.
    /// </summary>
    public void PlaySong(int songIndex)
    {
        cabraBtn.gameObject.SetActive(false);
        mySource.Stop();
        switch (songIndex)
        {
            case 1:
                mySource.clip = songWater;
                fadeINChar.sprite = oldBard;
                fadeINChar.gameObject.SetActive(true);
                break;
            case 2:
                mySource.clip = songEarth;
                break;
            case 3:
                mySource.clip = songFire;
                fadeINChar.sprite = youngBard;
                fadeINChar.gameObject.SetActive(true);
                break;
        }
        mySource.Play();
        groupOfPeople.SetActive(false);
        fadeOUTchar.gameObject.SetActive(true);
        UIDialog.SetActive(false);
        // The character cross-fade is skipped for the earth song; the outgoing figure and the
        // background still fade.
        if (songIndex != 2)
        {
            // Fades over six seconds, with the final argument making the fade ignore
            // Time.timeScale.
            fadeOUTchar.CrossFadeAlpha(0, 6, true);
            fadeINChar.CrossFadeAlpha(1, 6, true);
        }
        fadingBackground.CrossFadeAlpha(0, 6, true);
        LocateEnding(songIndex);
        writingEnding = true;
        endingText.gameObject.SetActive(true);


    }

    public void Yodelling()
    {
        mySource.clip = songYoddeling;
        mySource.Play();
        
    }


    //Para ubicar los dialogos - Aca asumo que el primero esta siempre en la posicion 1
    public int LocateSecond()
    {
        for (int i = 0; i < dialogArray.Length; i++)
        {
            if (dialogArray[i].Equals("SECOND\r\n"))
            {
                //se mueve uno para arriba y empezarias ahi.
                i++;
                return i;
            }
        }
        return 1;
    }
    public int LocateThird()
    {
        for (int i = 0; i < dialogArray.Length; i++)
        {
            if (dialogArray[i].Equals("THIRD\r\n"))
            {
                //se mueve uno para arriba y empezarias ahi.
                i++;
                return i;
            }
        }
        return 1;
    }
    public int LocateFourth()
    {
        for (int i = 0; i < dialogArray.Length; i++)
        {
            if (dialogArray[i].Equals("FOURTH\r\n"))
            {
                //se mueve uno para arriba y empezarias ahi.
                i++;
                return i;
            }
        }
        return 1;
    }

    /// <summary>
    /// Maps 1, 2 and 3 to their ending keys and stores the entry after the matching key in
    /// endingString. dialogIndex is reset to 0 so that typing starts at the first character.
    /// </summary>
    public void LocateEnding(int endingIndex)
    {
        dialogIndex = 0;
        string endingLocator = string.Empty;
        switch (endingIndex)
        {
            case 1:
                endingLocator = "WATERENDING";
                break;
            case 2:
                endingLocator = "EARTHENDING";
                break;
            case 3:
                endingLocator = "FIRENDING";
                break;
        }

        TextAsset textAssetFile = Resources.Load("ObjectLists" + GameController.languaje, typeof(TextAsset)) as TextAsset;
        string[] dialogList = StringToLines(textAssetFile.text);
        for (int i = 0; i < dialogList.Length; i++)
        {
            if (dialogList[i].Trim(new char[] { '\r', '\n' }) == endingLocator)
            {
                endingString = dialogList[i + 1];
                break;
            }
        }

    }
}
