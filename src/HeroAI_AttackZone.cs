/*
 * A trigger box collects every BossPart entering it into validParts, skipping duplicates. It
 * publishes itself through the static instance so the hero AI can pick a random part, and
 * removeValidParts drops a part from the list.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
public class HeroAI_AttackZone : MonoBehaviour {
    public static HeroAI_AttackZone instance;
    public Vector3 attackZone;
    public BossPart[] bossPartList;
    List<BossPart> validParts = new List<BossPart>();
    BoxCollider boxCollider;

    public List<BossPart> _validParts { get { return validParts; } }
    
    void Start () {
        instance = this;
        boxCollider = GetComponent<BoxCollider>();        
	}

    public void removeValidParts(BossPart part) {
        if (validParts.Contains(part)) {
            validParts.Remove(part);
        }
    }

    private void OnTriggerEnter(Collider col) {
        BossPart part = col.gameObject.GetComponent<BossPart>();
        if (part != null) {
            if (!validParts.Contains(part)) {
                validParts.Add(part);
            }
        }
    }
}
