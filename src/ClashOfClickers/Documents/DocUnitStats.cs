/*
 * Stores a unit's damage and hit points. The two [SerializeField] private fields are what Unity
 * serializes, while the BigHp and BigDamage auto-properties are not stored by Unity's serializer.
 */
using System;
using UnityEngine;

namespace ClashOfClickers.Documents
{
    [Serializable]
    public class DocUnitStats 
    {
    	[SerializeField]	
    	private float _damage;
    	[SerializeField]
    	private float _hp;

        public DocUnitStats(){}
        public float Damage 
        {    	
    		get {return _damage;} 
    		set {_damage = value;}
    	}
    	public float Hp 
        {
    		get {return _hp;} 
    		set {_hp = value;}
    	}

        public CocInt BigHp{ get; set; }
        public CocInt BigDamage{ get; set; }
    }
}
