/*
 * Holds lookup structures for imported attachments: a two-level dictionary from slot name and
 * attachment name to a GameObject, serializable skin-slot records whose arrays are looked up by
 * name through dictionaries built lazily, and a plain attachment record of name, type and object.
 * The lazy dictionaries are filled from the serialized arrays on first access and are not kept in
 * step with later changes to those arrays.
 */
using UnityEngine;

namespace UnitySpineImporter
{
    public class AttachmentGOByName : System.Collections.Generic.Dictionary<string, GameObject>
    {
    }

    public class AttachmentGOByNameBySlot : System.Collections.Generic.Dictionary<string, AttachmentGOByName>
    {
        public GameObject tryGetValue(string slotName,string attachmentName)
        {
            // Returns null instead of throwing when either the slot or the attachment name is
            // absent.
            if(this.ContainsKey(slotName) && this[slotName].ContainsKey(attachmentName))
            {
                return this[slotName][attachmentName];
            }
            return null;
        }

        public void add(string slotName,string attachmentName,GameObject attachmentGO)
        {
            // The inner dictionary is created with a slot's first attachment; a repeated
            // attachment name within one slot makes Dictionary.Add throw ArgumentException.
            if(this.ContainsKey(slotName))
            {
                this[slotName].Add(attachmentName,attachmentGO);
                return;
            }
            AttachmentGOByName gobyname = new AttachmentGOByName();
            gobyname.Add(attachmentName,attachmentGO);
            base.Add(slotName,gobyname);
        }
    }    
    
    [System.Serializable]
    public class SkinSlot
    {
        public string name;
        public GameObject gameObject;

        public SkinSlotAttachment[] attachments;
        /// <summary>
        /// Built from attachments on first lookup and not rebuilt when the array changes, so
        /// resetCache must be called after editing it.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, SkinSlotAttachment> _attachments;

        public SkinSlotAttachment this[string attahcmentName]
        {
            get
            {
                if(_attachments == null)
                    resetCache();
                // Throws KeyNotFoundException for an unknown name; containsAttachment checks first
                // without throwing.
                return _attachments[attahcmentName];
            }
        }

        public void resetCache()
        {
            _attachments = new System.Collections.Generic.Dictionary<string, SkinSlotAttachment>();
            for (int i = 0; i < attachments.Length; i++)
            {
                // Duplicate attachment names in the array make Add throw.
                _attachments.Add(attachments[i].name, attachments[i]);
            }
        }

        public bool containsAttachment(string attachmentName)
        {
            if (_attachments == null)
                resetCache();
            return _attachments.ContainsKey(attachmentName);
        }
    }

    [System.Serializable]
    public class SkinSlotAttachment
    {
        public string name;
        public GameObject gameObject;
        public SpriteRenderer sprite;
        public string ObPath;
    }

    [System.Serializable]
    public class SkinSlotGO
    {
        public GameObject attachmentGO;
        public SpriteRenderer[] innerSprites;

        private System.Collections.Generic.Dictionary<string, SpriteRenderer> _spriteByName;

        public System.Collections.Generic.Dictionary<string, SpriteRenderer> spriteByName
        {
            get
            {
                // Keyed by each renderer's object name and built once from innerSprites, so later
                // changes to the array are not reflected and duplicate names throw.
                if(_spriteByName==null)
                {
                    _spriteByName = new System.Collections.Generic.Dictionary<string, SpriteRenderer>();
                    for (int i = 0; i < innerSprites.Length; i++)
                    {
                        _spriteByName.Add(innerSprites[i].name, innerSprites[i]);
                    }
                }
                return _spriteByName;
            }
        }
    }

    [System.Serializable]
    public class Attachment
    {
        public string name;
        public AttachmentType type;
        public GameObject gameObject;

        public Attachment(string name, AttachmentType type, GameObject gameObject)
        {
            this.name = name;
            this.type = type;
            this.gameObject = gameObject;
        }
    }
}
