/*
 * Plays named sound effects from the serialized clips, rotating over three AudioSources added in
 * Start so that up to three can overlap; it registers itself with GameSystem before filling the
 * name map.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioService : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] seItems;

    private Dictionary<string, AudioClip> map = new Dictionary<string, AudioClip>();

    private const int MAX_CHANNEL = 3;

    private AudioSource[] sources = new AudioSource[MAX_CHANNEL];

    int channelIndex = 0;

    void Start()
    {
        for (int i = 0; i < MAX_CHANNEL; i++)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();
        }

        GameSystem.Instance.AddService<AudioService>(gameObject);

        Init();
    }

    public void Play(string key)
    {
        if (map.ContainsKey(key))
        {
            sources[channelIndex].PlayOneShot(map[key]);
            // Round robin: the index goes 0, 1, 2, 0, so the fourth call uses the first source
            // again.
            channelIndex = (channelIndex + 1) % MAX_CHANNEL;
        }
    }

    void Init()
    {
        foreach (var item in seItems)
        {
            map.Add(item.name, item);
        }
    }
}
