/*
 * Registers itself as The.resources and exposes the social and rate icons assigned in the
 * inspector, grouped in Sprites, for other scripts to read.
 */
using System;
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    public Sprites sprites;

    private void Awake()
    {
        The.resources = this;
    }

    [Serializable]
    public class Sprites
    {
        [Header("Icons")]
        public Sprite facebookIcon;
        public Sprite facebookButtonIcon;
        public Sprite instagramIcon;
        public Sprite instagramButtonIcon;
        public Sprite twitterIcon;
        public Sprite twitterButtonIcon;
        public Sprite rateIcon;
        public Sprite rateButtonIcon;
    }
}
