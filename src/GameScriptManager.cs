//스트링값과 스크립트 개체를 f이름으로 묶음, 딕셔너리 구조
//스트링으로 검색 시 스크립트를 반환, 쉽게 사용해라로 권장함
public class GameScriptManager
{
    ScriptDataList dataList;

    public GameScriptManager()
    {
        dataList = new ScriptDataList();
    }

    public void Init()
    {

    }

    //데이터에 텍스트값을 대입, 형식 주의
    public void SetScriptData(string filename, string data)
    {
        dataList.SetData(filename, data);
    }

    //스크립트 받아오는 함수(U형 값을 받아옴), 지양해라
    public T GetValue<U, T>(string key, string valueKey)
    {
        return dataList.GetValue<U, T>(key, valueKey);
    }

    //T형 스크립트의 키값을 체크하는 함수
    public bool KeyCheck<T>(string key)
    {
        return dataList.KeyCheck<T>(key);
    }

    public int CountKey<T>()
    {
        return dataList.CountKey<T>();
    }

    public string GetKey<T>(int index)
    {
        return dataList.GetKey<T>(index);
    }
}
