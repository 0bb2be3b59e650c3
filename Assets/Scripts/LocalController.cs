/*
 * MonoBehaviour whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class LocalController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
