/*
 * Serializable set of five textures, one each for head, body, legs, ears and tail.
 */
using System;
using UnityEngine;

[Serializable]
public class SkinTextureGroup
{
    public Texture _headTexture;
    public Texture _bodyTexture;
    public Texture _legTexture;
    public Texture _earTexture;
    public Texture _tailTexture;
}
