/*
 * Records animations of character prefabs as numbered PNG frames, with one folder per character
 * and state. Awake splits the state list and starts the sequence. States form the outer loop and
 * prefabs the inner one, so each prefab is recorded in one state before the next state begins. For
 * each pair, Update waits briefly, clears old output and fires the state trigger, then steps the
 * Animator by a fixed amount each frame. OnPostRender reads the camera's render texture and saves
 * it. When the recorded duration reaches recordingDuration, the next prefab or state is loaded.
 */
using System;
using System.IO;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class VideoCameraRenderCapture : MonoBehaviour
{
    public GameObject characterContainer;
    public GameObject[] charactersPrefabs;
    RenderTexture renderTexture;
    Texture2D image;

    TileAnimBase tileAnimBase;

    int frame;
    float duration;

    /// <summary>
    /// Comma-separated state names. Awake drops empty entries and trims spaces, and each name is
    /// passed to SetTrigger and used in folder and file names.
    /// </summary>
    public string characterStatesCSV = "Static,Idle,GrandFinale,Idle2,Electroshock,Hint,ThankYou," +
        "FallBouncing,ObjectiveMonsterReceive,ObjectiveMonsterNotReceiving,ObjectiveMonsterWin,ObjectiveMonsterStatic,"
        + "MuzzledStatic,MuzzledSleep,MuzzledIdle,End,Freeze,Sleep1,InChain,Fall,Timer,Touched,BossDamage,BossAttack,"
        + "Heal,Sleep,Death,STATE_FLEA_REMOVE,Attack,STATE_FLEA,STATE_FLEA_TOUCHED,Resbala,IceDestoye";
    public float recordingDuration = 3f;
    public int targetFrameRate = 60;

    const string FolderName = "Video";

    /// <summary>
    /// Both start at -1 because StartNextState and CreateNextCharacter increment before indexing,
    /// so the first call lands on index 0.
    /// </summary>
    int stateIndex = -1, characterIndex = -1;

    string[] characterStates;

    /// <summary>
    /// Counted down by unscaled time in Update. Recording begins once it drops below zero, and each
    /// new character resets it to 0.
    /// </summary>
    float startRecordingDelay = 0.25f;

    bool recording;

    GameObject character;
    string state;

    public void Awake()
    {
        characterStates = characterStatesCSV.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );

        for( int i = 0; i < characterStates.Length; i++ )
        {
            characterStates[i] = characterStates[i].Trim();
        }

        Application.targetFrameRate = targetFrameRate;

        Camera camera = GetComponent<Camera>();
        renderTexture = camera.targetTexture;
        // The camera needs a target texture. The readback image is sized once from it, so
        // ReadPixels copies the whole texture.
        image = new Texture2D( renderTexture.width, renderTexture.height, TextureFormat.RGBA32, false );

        NGUITools.DestroyChildren( characterContainer.transform );

        StartNextState();

        // Time scale is set to zero, so frame-to-frame motion comes from the fixed Animator.Update
        // steps in Update.
        Time.timeScale = 0f;
    }

    void StartNextState()
    {
        stateIndex++;
        if( stateIndex < characterStates.Length )
        {
            // Each new state restarts the prefab list, because the next increment makes the index
            // 0.
            characterIndex = -1;
            state = characterStates[stateIndex];

            CreateNextCharacter();
        }
        else
        {
            Debug.Log("Recording finished");
        }
    }

    void CreateNextCharacter()
    {
        // The previous character is destroyed first, so after the last state character stays null
        // and Update returns early from then on.
        if( character )
        {
            Destroy( character );
            character = null;
        }

        characterIndex++;
        if( characterIndex < charactersPrefabs.Length )
        {
            character = (GameObject)Instantiate( charactersPrefabs[characterIndex] );
            // The cleaned name becomes the output folder and the file prefix, for example
            // Name_Idle_0.png under Video/Name/Idle.
            character.gameObject.name = character.gameObject.name.Replace( "(Clone)", string.Empty );
            character.transform.parent = this.characterContainer.transform;
            character.transform.localPosition = Vector3.zero;
            character.transform.localRotation = Quaternion.identity;
            character.transform.localScale = Vector3.one;

            tileAnimBase = character.GetComponentInChildren<TileAnimBase>();
            // A prefab without a TileAnimBase is skipped by recursing to the next prefab.
            if( tileAnimBase )
            {
                tileAnimBase.setStaticState( "Static" );
                tileAnimBase.init();

                Debug.Log( "Recording " + character.gameObject.name + " in state " + characterStates[stateIndex] );
                // Starting at 0 means the first Update sees a value that is not below zero, so
                // recording starts on a later frame, after one decrement.
                startRecordingDelay = 0f;
                recording = false;
                duration = 0f;
                frame = 0;
            }
            else
            {
                Debug.Log( "TileAnimBase not found in " + charactersPrefabs[characterIndex] + ", skipping", charactersPrefabs[characterIndex] );

                if( characterIndex < charactersPrefabs.Length )
                {
                    CreateNextCharacter();
                }
                else
                {
                    StartNextState();
                }
            }
        }
        else
        {
            StartNextState();
        }
    }

    public void Update()
    {
        if( !character )
            return;

        if( !recording )
        {
            if( startRecordingDelay < 0f )
            {
                recording = true;
                // Old frames for this character and state are deleted before new ones are written,
                // so a shorter run leaves no stale files.
                DeleteExistingRenders();

                tileAnimBase.ResetAllStates();
                tileAnimBase.SetTrigger( state );
            }
        }

        if( recording )
        {
            // Steps one frame's worth of time, for example 1/60 s at 60 fps. This matches the
            // duration step in OnPostRender, so each PNG is one animation step.
            tileAnimBase.Animator.Update( 1f / this.targetFrameRate );
        }

        startRecordingDelay -= Time.unscaledDeltaTime;
    }

    private void DeleteExistingRenders()
    {
        string outputFolder = Path.Combine( Application.dataPath, "../" + FolderName );
        if( !Directory.Exists( outputFolder ) )
            Directory.CreateDirectory( outputFolder );

        outputFolder = Path.Combine( outputFolder, tileAnimBase.gameObject.name );

        if( !Directory.Exists( outputFolder ) )
            Directory.CreateDirectory( outputFolder );

        outputFolder = Path.Combine( outputFolder, state );

        if( !Directory.Exists( outputFolder ) )
            Directory.CreateDirectory( outputFolder );

        // Matches only files from this character and state, such as Name_State_12.png.
        string filter = tileAnimBase.gameObject.name + "_" + state + "_*.png";
        string[] files = Directory.GetFiles( outputFolder, filter );
        foreach( var file in files )
        {
            File.Delete( file );
        }
    }

    public void OnPostRender()
    {
        // Captures only while recording and below recordingDuration. With the defaults of 3 s at
        // 60 fps, that is about 180 frames.
        if( recording && duration < recordingDuration )
        {
            // ReadPixels reads from the active render texture, so it is set just for the copy and
            // cleared afterwards.
            RenderTexture.active = renderTexture;

            image.ReadPixels( new Rect(
                    0f,
                    0f,
                    image.width,
                    image.height ),
                0,
                0 );

            RenderTexture.active = null;

            byte[] bytes = image.EncodeToPNG();

            string outputFolder = Path.Combine( Application.dataPath, "../Video" );
            Debug.Log( "----- Los pngs se grabaron en: " + outputFolder );

            if( !Directory.Exists( outputFolder ) )
                Directory.CreateDirectory( outputFolder );

            outputFolder = Path.Combine( outputFolder, tileAnimBase.gameObject.name );

            if( !Directory.Exists( outputFolder ) )
                Directory.CreateDirectory( outputFolder );

            outputFolder = Path.Combine( outputFolder, state );

            if( !Directory.Exists( outputFolder ) )
                Directory.CreateDirectory( outputFolder );

            string filename = tileAnimBase.gameObject.name + "_" + state + "_" + frame + ".png";
            File.WriteAllBytes( Path.Combine( outputFolder, filename ), bytes );

            frame++;
            duration += 1f / targetFrameRate;

            // Reaching the limit loads the next prefab, or moves to the next state once the prefab
            // list is used up.
            if( duration >= recordingDuration )
            {
                CreateNextCharacter();
            }
        }
    }
}
