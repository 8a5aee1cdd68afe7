using System;
using Telretor;
using Telretor.Application.Entities;
using UnityEngine;

public class VideoButton : Entity
{
    private bool loading;

    public void OnClick(Action<bool> callBack)
    {
        #if UNITY_EDITOR
        {
            callBack(true);
        }
        #else
        {
        }
        #endif
    }
}
