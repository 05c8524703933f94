using UnityEngine;
using ClashOfClickers;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;

public class BattleEnvironmentSetup : MonoBehaviour 
{	
	public enum Terrains { Hierba, NieveHierba, Todos }

	public Terrains terrain;
	public Material terrainGeneratorMaterial;
	public Transform treesParent;
	public Transform mushRoomsParent;
	public Transform vegetationParent;
	public Transform rocksParent;
	public Transform stonesParent;
	public Transform roundedElementsParent;
	public Sprite[] treesStateSprite;
	RenderTexture finalTex;



	[Space(10f)]
	[SerializeField] float vegetationPercent = 0.7f;
	[SerializeField] float mushroomPercent = 0.7f;
	[SerializeField] float rocksPercent = 0.7f;
	[SerializeField] float treePercent = 0.8f;
	[SerializeField] float roundedElements = 0.7f;

	public void Setup()
	{
		//Primero liberamos el render texture
		if (finalTex != null) {
			// The previous texture is released before a new one is made, so repeated Setup calls
			// do not pile up GPU memory.
			finalTex.Release ();
		}
		finalTex = new RenderTexture (1656, 2208, 0);

		//Escogemos aleatoriamente uno de los terrenos y seteamos los valores al shader

		//Seteamos un random entre todos los valores del enum
		int env = Random.Range (0, System.Enum.GetNames (typeof (Terrains)).Length);

		terrain = (Terrains)env; //=>Metodo con mas gracia pero con poca legibilidad, casteamos directamente a Terrain

		//El ratio de la mask respecto del objeto, para posicionarla mejor
		terrainGeneratorMaterial.SetFloat("_MaskDimTexRatio",this.transform.localScale.y/this.transform.localScale.x);

		//Seteamos al shader su variable "enviroment"
		terrainGeneratorMaterial.SetFloat ("_EnvironmentType", (float)terrain);

		//Hacemos el blit
		Graphics.Blit (null, finalTex, terrainGeneratorMaterial);
		// Writes to the shared material, so every renderer using it shows this terrain.
		GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = finalTex;


		bool showTree = false;
		bool showMushroom = false;
		bool showGrass = false;
		bool showRocks = false;
		bool showRounded = false;
		// Index into treesStateSprite: only Hierba uses sprite 0, every other terrain uses sprite
		// 1, so the array needs at least two entries.
		int terrainState = 1;

		// Each group is rolled on its own, so with 0.7 about 70% of battles show that group.
		if (Random.value < vegetationPercent) {
			showGrass = true;
		}
		if (Random.value < mushroomPercent) {
			showMushroom = true;
		}
		if (Random.value < rocksPercent) {
			showRocks = true;
		}
		if (Random.value < treePercent) {
			showTree = true;
		}
		if (Random.value < roundedElements) {
			showRounded = true;
		}
		switch (terrain) {
		case Terrains.Hierba:
			terrainState = 0;
			break;
		default:
			break;
		}

		for (int i = 0; i < treesParent.childCount; i++) {
			treesParent.GetChild (i).gameObject.SetActive (showTree);
			treesParent.GetChild (i).GetComponent<SpriteRenderer> ().sprite = treesStateSprite [terrainState];
		}
		for (int i = 0; i < mushRoomsParent.childCount; i++) {
			mushRoomsParent.GetChild (i).gameObject.SetActive (showMushroom);
		}
		for (int i = 0; i < vegetationParent.childCount; i++) {
			vegetationParent.GetChild (i).gameObject.SetActive (showGrass);
		}
		for (int i = 0; i < rocksParent.childCount; i++) {
			rocksParent.GetChild (i).gameObject.SetActive (showRocks);
		}
		// Stones follow the rocks roll, so rocks and stones always appear together.
		for (int i = 0; i < stonesParent.childCount; i++) {
			stonesParent.GetChild (i).gameObject.SetActive (showRocks);
		}
		for (int i = 0; i < roundedElementsParent.childCount; i++) {
			roundedElementsParent.GetChild (i).gameObject.SetActive (showRounded);
		}

	}

}
