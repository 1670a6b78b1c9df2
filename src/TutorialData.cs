using UnityEngine;

/// <summary>
/// チュートリアルのデータ
/// </summary>
public class TutorialData
{
}
