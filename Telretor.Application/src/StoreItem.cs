/*
 * Store display of one character item: Create sets up a pooled entry from a DBItem, dark when
 * locked or textured and ink-coloured when not, and loads its hat prefab. Buy switches an entry to
 * the unlocked look, and HatAnimation puts the loaded hat mesh on the hat node and spins it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Telretor;
using UnityEngine.UI;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Platform;
using Telretor.Audio;

public class StoreItem : Telretor.Application.Entities.Element, Telretor.Entities.IPoolable
{
    public Telretor.Node Body;
    public Telretor.Node hat;
    public float startPosX;
    public GameObject hatGo;

    public ItemsManager.DBItem itemRef;

    public Material standart;
    public Material vertex;

    public GameObject[] parts;

    protected override void Update()
    {
        base.Update();
    }

    public void Create(float posX, ItemsManager.DBItem item)
    {
        // Turned 180 degrees about Y on each setup.
        gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
        itemRef = item;
        startPosX = posX;
        if(item.state == ItemsManager.ItemState.LOCKED)
        {
            // Locked items get a flat dark grey instead of a texture.
            Body.SetColor(new Color32(33, 33, 33, 255));

            foreach (GameObject part in parts)
            {
                part.GetComponent<Telretor.Application.Entities.Vertex>().SetColor(new Color32(33, 33, 33, 255));
            }
        }
        else 
        {
            Body.SetTexture("Markers/" + item.texture);
            Body.SetColor(new Color32(255, 255, 255, 255));
            foreach (GameObject part in parts)
            {
                Color color;
                // The hex string is parsed again for every part, giving the same colour each time.
                ColorUtility.TryParseHtmlString(item.inkhex, out color);
                part.GetComponent<Telretor.Application.Entities.Vertex>().SetColor(color);
            }
        }
            
        // The prefab is kept in hatGo for HatAnimation; most hats use the vertex material, while
        // two specific hat names switch to the standard material with their own texture.
        if(item.hat != null)
        {
            hatGo = Resources.Load<GameObject>(string.Format("Hats/{0}", item.hat));
            hat.GetComponent<MeshRenderer>().material = vertex;
            if (item.hat == "character-decoration-instagramm")
            {
                hat.GetComponent<MeshRenderer>().material = standart;
                hat.SetTexture("Hats/character-decoration-instagramm-texture");
            }
            else if (item.hat == "character-decoration-youtube")
            {
                hat.GetComponent<MeshRenderer>().material = standart;
                hat.SetTexture("Hats/character-decoration-youtube-texture");
            }
        }
    }

    public void Buy()
    {
        // Gives the same look as the unlocked branch of Create, using the stored itemRef.
        Body.SetTexture("Markers/" + itemRef.texture);
        Body.SetColor(new Color32(255, 255, 255, 255));

        foreach(GameObject part in parts)
        {
            Color color;
            ColorUtility.TryParseHtmlString(itemRef.inkhex, out color);
            part.GetComponent<Telretor.Application.Entities.Vertex>().SetColor(color);
        }
    }

    IEnumerator HatAnimation()
    {
        // Needs both a loaded prefab and a hat name; otherwise the coroutine ends at once.
        if (hatGo != null && itemRef.hat != null)
        {
            hat.GetComponent<MeshFilter>().mesh = hatGo.GetComponent<MeshFilter>().sharedMesh;
            if(itemRef.state == ItemsManager.ItemState.LOCKED)
            {
                hat.SetColor(new Color32(33, 33, 33, 255));
            }
            else
            {
                hat.SetColor(new Color32(255, 255, 255, 255));
            }
            hat.Create(true);

            // Spins every frame without end, until the coroutine is stopped.
            while (true)
            { 
                 hat.RotateBy(0, 0, 2, 0);
                yield return null;
            }
        }
    }
}
