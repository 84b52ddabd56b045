/*
 * Profile header for a character collection. Init stores the collection and a click callback, then
 * refreshes. Only collections of type Tubers show the header, with the localized name and the
 * collection's local texture or a default photo. Any other type hides it and drops the click
 * callback, so OnProfileClick then does nothing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class YoutuberProfileSubPanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private RawImage photoImage;
    [SerializeField]
    private Texture2D defaultPhoto;

    private Callbacks.EmptyCallback onProfileClicked;
    private CharacterCollectionModel characterCollectionModel;

    public YoutuberProfileSubPanel()
    {
    }
    public void Init(CharacterCollectionModel _characterCollectionModel, Callbacks.EmptyCallback _onProfileClicked)
    {
        // The callback is stored before UpdateUI, which clears it again for a non-Tubers
        // collection.
        this.onProfileClicked = _onProfileClicked;
        this.characterCollectionModel = _characterCollectionModel;
        this.UpdateUI();
    }

    public void OnProfileClick()
    {
        if (this.onProfileClicked != null)
        {
            this.onProfileClicked();
        }
    }

    public void UpdateUI()
    {
        // With no collection set, the panel keeps its current state.
        if (characterCollectionModel != null)
        {
            if (characterCollectionModel.Type == CharacterCollectionType.Tubers)
            {
                base.gameObject.SetActive(true);
                this.nameText.text = LocalizationProvider.GetString(this.characterCollectionModel.Name);
                Texture2D currentTuberTexture = this.characterCollectionModel.LocalTexture;
                this.photoImage.texture = ((currentTuberTexture != null) ? currentTuberTexture : this.defaultPhoto);
            }
            else
            {
                this.gameObject.SetActive(false);
                onProfileClicked = null;
            }
        }
    }
}
