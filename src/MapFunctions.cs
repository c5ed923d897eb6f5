/*
 * Creates a flat Plane primitive at the origin, scaled 200 by 200 on X and Z, showing the given
 * texture.
 */
using UnityEngine;

public class MapFunctions {

    public static void createMap(Texture2D texture){
        GameObject plane =  GameObject.CreatePrimitive(PrimitiveType.Plane);
        plane.transform.position = new Vector3(0,0,0);
        plane.transform.localScale = new Vector3(200,0,200);
        plane.renderer.material.mainTexture = texture;
    }

}
