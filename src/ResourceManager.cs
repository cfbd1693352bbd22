using UnityEngine;
 //JsonScript 폴더와 Sound 등 각 구간별로 담당하는 매니저에 초기값 저장함
public class ResourceManager
{
    GameScriptManager GSM;
    SoundResourceManager SRM;
    public string jsonPath = "";

    public ResourceManager()
    {
    
    }
    
    //리소스 매니저 제어 부분
    public void Init(GameScriptManager gsm, SoundResourceManager srm)
    {
        GSM = gsm;
        SRM = srm;
        
        //지금 바로 로딩 받아서 언어 변경할때마다 반환하지말고 한번에 사용중인 언어를 모두 들고있어야한다.
        LoadSoundResource("Main"); // 사운드 로드, Clip은 2D, 루프 기본값
        LoadGameScriptIndividual("JsonScript/Main/GameText");
        LoadGameScriptIndividual("JsonScript/Main/NameText");
        LoadGameScriptIndividual("JsonScript/Main/HintList");
        LoadGameScriptIndividual("JsonScript/Main/QuestText");
    }

    //폴더없이 단독 작성중임
    void LoadGameScriptIndividual(string path)
    {
        // Returns null when the path is missing, so the next line throws and stops the boot
        // coroutine.
        TextAsset loadedText = Resources.Load<TextAsset>(path);
        GSM.SetScriptData(loadedText.name + ".json", loadedText.text);
    }

    public void LoadGameScript(string folder)
    {
        //TextAsset 타입 로딩
        string jsonFolder = "JsonScript/" + folder;
        TextAsset[] jsonFile = Resources.LoadAll<TextAsset>(jsonFolder);
        for (int i = 0; i < jsonFile.Length; i++)
        {
            // Keys are asset name plus ".json", matching the single-file loader, so two files with
            // one name collide.
            GSM.SetScriptData(jsonFile[i].name + ".json", jsonFile[i].text);
        }
    }

    public void LoadSoundResource(string folder)
    {
        //Audio 타입 로딩, 해당 폴더에 있는 파일 전체 Load
        string soundFolder = "Sound/" + folder;
        AudioClip[] sounds = Resources.LoadAll<AudioClip>(soundFolder);
        for (int i = 0; i < sounds.Length; i++)
        {
            // Clips are keyed by asset name only, so equal names in different subfolders share one
            // key.
            SRM.SetAudioData(sounds[i].name, sounds[i]);
        }
    }
}
