/*
 * Builds a 16-screen map out of four 2x2 quadrants and serves it through getters. In build index
 * 1, Awake runs a fixed pipeline. First it picks quadrant biomes and a boss with ProgressManager.
 * Then it places the spawn, freebie, lock, boss, win and fairy screens, sets door codes on every
 * edge, and chooses a layout texture for each screen. Each stage reads fields set by the stages
 * before it, so the call order cannot change. screenValues is stored quadrant by quadrant, and
 * NumConversion translates indices to and from row-major grid positions for neighbour and edge
 * checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GenerateMap : MonoBehaviour
{
	/// <summary>
	/// Layouts are split by biome and by screen role: plain screens draw from the biome arrays
	/// without repeats, while spawn, item, boss, win and fairy screens pick from their own arrays
	/// with repeats allowed.
	/// </summary>
	[SerializeField, Tooltip("Place the potential layouts for the grass biome here.")] private Texture2D[] grassLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the grass biome's spawn screen here.")] private Texture2D[] grassSpawnLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the grass biome's item screen here.")] private Texture2D[] grassItemLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the flower biome here.")] private Texture2D[] flowerLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the flower biome's spawn screen here.")] private Texture2D[] flowerSpawnLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the flower biome's item screen here.")] private Texture2D[] flowerItemLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the desert biome here.")] private Texture2D[] desertLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the desert biome's spawn screen here.")] private Texture2D[] desertSpawnLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the desert biome's item screen here.")] private Texture2D[] desertItemLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the forest biome here.")] private Texture2D[] forestLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the forest biome's item screen here.")] private Texture2D[] forestItemLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the snow biome here.")] private Texture2D[] snowLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the snow biome's item screen here.")] private Texture2D[] snowItemLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the cave biome here.")] private Texture2D[] caveLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the cave biome's item screen here.")] private Texture2D[] caveItemLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the swamp biome here.")] private Texture2D[] swampLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the swamp biome's item screen here.")] private Texture2D[] swampItemLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the volcano biome here.")] private Texture2D[] volcanoLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the volcano biome's item screen here.")] private Texture2D[] volcanoItemLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the graveyard biome here.")] private Texture2D[] graveyardLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the graveyard biome's item screen here.")] private Texture2D[] graveyardItemLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the castle biome here.")] private Texture2D[] castleLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the boss screen here.")] private Texture2D[] bossLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the win screen here.")] private Texture2D[] winLayouts;
	[SerializeField, Tooltip("Place the potential layouts for the fairy screen here.")] private Texture2D[] fairyLayouts;
	/// <summary>
	/// Set by ChooseBoss; DetermineLayouts maps Mac, Jack and Papa to bossLayouts entries 0, 1 and
	/// 2.
	/// </summary>
	private string chosenBoss;
	[SerializeField] private TitleScreens[] titleLayouts;
	
	/// <summary>
	/// Index 4q + k is slot k of quadrant q; slots 0-3 run top-left, top-right, bottom-left,
	/// bottom-right, and quadrants 0-3 follow the same order across the map.
	/// </summary>
	public ScreenSpecs[] screenValues = new ScreenSpecs[16];

	/// <summary>
	/// Quadrant numbers 0-3, left at -1 until GenerateBiomes runs.
	/// </summary>
	private int startingArea = -1, fireArea = -1, jumpArea = -1, castle = -1;
	private string startingType = "Undefined", fireType = "Undefined", jumpType = "Undefined";
	/// <summary>
	/// These hold screenValues indices in quadrant order, not grid positions.
	/// </summary>
	int spawnScreen = -1, freebie = -1, fireLock = -1, jumpLock = -1, bossScreen = -1, winScreen = -1, fairyScreen = -1;
	/// <summary>
	/// Pools of unused layout indices per biome, filled by CountLayouts and drained as
	/// DetermineLayouts assigns plain screens.
	/// </summary>
	private List<int> grassLength = new List<int>(), desertLength = new List<int>(), flowerLength = new List<int>();
	private List<int> forestLength = new List<int>(), snowLength = new List<int>(), caveLength = new List<int>();
	private List<int> swampLength = new List<int>(), volcanoLength = new List<int>(), graveyardLength = new List<int>();
	private List<int> castleLength = new List<int>();
	private string firstItem = "Undefined";
	/// <summary>
	/// Biome name per quadrant, so entry q matches screenValues[4q] through screenValues[4q + 3].
	/// </summary>
	private string[] quadrantBiomes = new string[4];

	private void Awake() {
		if(SceneManager.GetActiveScene().buildIndex == 1) {
			GenerateBiomes();
			GenerateSpecialScreens();
			GenerateDoors();
			DetermineLayouts();
			DetermineFreeMedal();
		}
		else {
			// Outside the generated scene only screen 0 and quadrant 0 get values, taken from a
			// random title layout.
			TitleScreens randomLayout = titleLayouts[Random.Range(0, titleLayouts.Length)];
			screenValues[0].layout = randomLayout.layout;
			screenValues[0].biome = randomLayout.biome;
			quadrantBiomes[0] = randomLayout.biome;
		}
	}

	private void GenerateBiomes() {
		startingArea = Random.Range(0, 4);
		// The castle is always the quadrant diagonally opposite the start: 0 pairs with 3, and 1
		// with 2.
		if(startingArea == 0) castle = 3;
		else if(startingArea == 1) castle = 2;
		else if(startingArea == 2) castle = 1;
		else if(startingArea == 3) castle = 0;
		// Rerolls until the fire quadrant is one of the two that are left.
		while(fireArea < 0 || fireArea == startingArea || fireArea == castle) {
			fireArea = Random.Range(0, 4);
		}
		// Leaves jumpArea on the one free quadrant: it moves to i while it is -1 or taken, and
		// stays once it lands on a free one. Example: start 0, castle 3, fire 1 gives 0, 1, then
		// 2, which is kept at i=3.
		for(int i = 0; i < 4; i++) {
			if(jumpArea < 0 || jumpArea == startingArea || jumpArea == fireArea || jumpArea == castle) {
				jumpArea = i;
			}
		}

		// Below level 3 each type is random among the remaining ones; from level 3 the first
		// remaining entry is taken.
		if(ProgressManager.Instance.CurrentLevel() < 3) {
			List<string> startBiomes = ProgressManager.Instance.GetRemainingStartBiomes();
			startingType = startBiomes[Random.Range(0, startBiomes.Count)];
			List<string> fireBiomes = ProgressManager.Instance.GetRemainingFireBiomes();
			fireType = fireBiomes[Random.Range(0, fireBiomes.Count)];
			List<string> jumpBiomes = ProgressManager.Instance.GetRemainingJumpBiomes();
			jumpType = jumpBiomes[Random.Range(0, jumpBiomes.Count)];
		}
		else {
			startingType = ProgressManager.Instance.GetRemainingStartBiomes()[0];
			fireType = ProgressManager.Instance.GetRemainingFireBiomes()[0];
			jumpType = ProgressManager.Instance.GetRemainingJumpBiomes()[0];
		}
		// ChooseBoss reads fireType and jumpType, so it must follow the picks above; its result is
		// then passed to ElementsUsed with the three biomes.
		ChooseBoss();
		ProgressManager.Instance.ElementsUsed(startingType, fireType, jumpType, chosenBoss);

		// Writes the four entries of each quadrant with its biome name.
		for(int i = 0; i < 4; i++) {
			screenValues[i + 4 * startingArea].biome = startingType;
			screenValues[i + 4 * fireArea].biome = fireType;
			screenValues[i + 4 * jumpArea].biome = jumpType;
			screenValues[i + 4 * castle].biome = "Castle";
		}
		quadrantBiomes[startingArea] = startingType;
		quadrantBiomes[fireArea] = fireType;
		quadrantBiomes[jumpArea] = jumpType;
		quadrantBiomes[castle] = "Castle";
	}

	private void ChooseBoss() {
		if(ProgressManager.Instance.CurrentLevel() == 1) {
			if(fireType == "Forest" || jumpType == "Swamp") chosenBoss = "Mac";
			else if(fireType == "Snow" || jumpType == "Graveyard") chosenBoss = "Jack";
			else chosenBoss = "Papa";
		}
		else if(ProgressManager.Instance.CurrentLevel() == 2) {
			// Indexes [1] of the remaining jump and fire lists, so at level 2 both lists need at
			// least two entries.
			if((fireType == "Cave" && ProgressManager.Instance.GetRemainingJumpBiomes()[1] != "Volcano") || (jumpType == "Volcano" && ProgressManager.Instance.GetRemainingFireBiomes()[1] != "Cave") || (fireType == "Cave" && jumpType == "Volcano")) {
				chosenBoss = "Papa";
			}
			else if((fireType == "Forest" && ProgressManager.Instance.GetRemainingJumpBiomes()[0] == "Swamp") || (jumpType == "Swamp" && ProgressManager.Instance.GetRemainingFireBiomes()[0] == "Forest") || (fireType == "Forest" && jumpType == "Swamp")) {
				chosenBoss = "Mac";
			}
			else if(fireType == "Snow" || jumpType == "Graveyard") chosenBoss = "Jack";
			else chosenBoss = "Papa";
		}
		else {
			// From level 3 on, the first remaining boss is used.
			chosenBoss = ProgressManager.Instance.GetRemainingBosses()[0];
		}
	}

	private void GenerateSpecialScreens() {
		spawnScreen = Random.Range(0, 4) + 4 * startingArea;
		screenValues[spawnScreen].specialty = "Spawn";
		for(int i = 0; i < 4; i++) {
			for(int j = 0; j < 4; j++) {
				// Converts the spawn index to grid position row*4+col and places the camera on
				// that cell, with cells 17 units wide and 11 tall and x shifted by -1.3. Example:
				// index 6 is position 6, column 2, row 1, so the camera goes to (32.7, -11).
				if((j * 4) + i == NumConversion(spawnScreen)) Camera.main.transform.position = new Vector3((i * 17) - 1.3f, j * -11, Camera.main.transform.position.z);
			}
		}
		List<int> tempNums = new List<int>();
		for(int i = 0; i < 4; i++) tempNums.Add(i);
		// The spawn's slot 0-3 inside its own quadrant.
		int tempSpawn = spawnScreen - (4 * startingArea);
		if(ProgressManager.Instance.CurrentLevel() == 1) {
			// Slots 0 and 3 are diagonal corners. Removing the diagonal pair that holds the spawn
			// leaves the two slots sharing an edge with it; e.g. spawn slot 0 gives a freebie in
			// slot 1 or 2.
			if(tempSpawn == 0 || tempSpawn == 3) {
				tempNums.Remove(0);
				tempNums.Remove(3);
			}
			else if(tempSpawn == 1 || tempSpawn == 2) {
				tempNums.Remove(1);
				tempNums.Remove(2);
			}
		}
		else {
			// On later levels the freebie may be any other slot in the start quadrant.
			tempNums.Remove(tempSpawn);
		}
		freebie = tempNums[Random.Range(0, tempNums.Count)] + 4 * startingArea;
		screenValues[freebie].specialty = "Freebie";
		fireLock = Random.Range(0, 4) + 4 * fireArea;
		screenValues[fireLock].specialty = "FireLock";
		jumpLock = Random.Range(0, 4) + 4 * jumpArea;
		screenValues[jumpLock].specialty = "JumpLock";

		// Boss and win are picked first as castle slots. Each loop rejects the boss slot and its
		// diagonal (3 minus boss), so the win screen always shares an edge with the boss; e.g.
		// boss 1 gives win 0 or 3.
		bossScreen = Random.Range(0, 4);
		if(bossScreen == 0) {
			do {
				winScreen = Random.Range(0, 4);
			} while(winScreen == 3 || winScreen == bossScreen);
		}
		else if(bossScreen == 1) {
			do {
				winScreen = Random.Range(0, 4);
			} while(winScreen == 2 || winScreen == bossScreen);
		}
		else if(bossScreen == 2) {
			do {
				winScreen = Random.Range(0, 4);
			} while(winScreen == 1 || winScreen == bossScreen);
		}
		else if(bossScreen == 3) {
			do {
				winScreen = Random.Range(0, 4);
			} while(winScreen == 0 || winScreen == bossScreen);
		}

		// Converts the castle slots into screenValues indices.
		bossScreen += 4 * castle;
		screenValues[bossScreen].specialty = "BossFight";
		screenValues[bossScreen].biome = "BossFight";
		winScreen += 4 * castle;
		screenValues[winScreen].specialty = "Win";

		// Rerolls until it finds a screen whose specialty is still empty, so the fairy does not
		// overwrite another special screen.
		do {
			fairyScreen = Random.Range(0, 16);
		} while(screenValues[fairyScreen].specialty != string.Empty);
		// When the boss sits in the castle corner nearest the map centre (indices 3, 6, 9, 12),
		// the fairy moves to the castle's opposite outer corner. That corner is diagonal to the
		// boss, so it is never the win screen.
		if(bossScreen == 3) fairyScreen = 0;
		else if(bossScreen == 6) fairyScreen = 5;
		else if(bossScreen == 9) fairyScreen = 10;
		else if(bossScreen == 12) fairyScreen = 15;
		screenValues[fairyScreen].specialty = "Fairy";
		screenValues[fairyScreen].biome = "Fairy";
	}

	/// <summary>
	/// Swaps 2↔4, 3↔5, 10↔12 and 11↔13 and returns other values unchanged. Applying it twice gives
	/// back the input, so one function converts both ways between quadrant index and grid position.
	/// Neighbours are found by converting to a position, adding ±1 or ±4, and converting back.
	/// </summary>
	private int NumConversion(int screenNum) {
		if(screenNum == 2 || screenNum == 3 || screenNum == 10 || screenNum == 11) return screenNum + 2;
		else if(screenNum == 4 || screenNum == 5 || screenNum == 12 || screenNum == 13) return screenNum - 2;
		else return screenNum;
	}

	/// <summary>
	/// Door values: 0 is a wall; a negative value means not yet set and is the only case the
	/// matching loop fills; a positive code is shared by both sides of a passage.
	/// </summary>
	private void GenerateDoors() {
		//Bottom row screens cannot go down
		//Right row screens cannot go right
		//Left row screens cannot go left
		//Up row screens cannot go up
		for(int i = 0; i < 4; i++) {
			// NumConversion turns the grid positions of the outer rows and columns into
			// screenValues indices.
			screenValues[NumConversion(i)].doorUp = 0;
			screenValues[NumConversion(i + 12)].doorDown = 0;
			screenValues[NumConversion(i * 4)].doorLeft = 0;
			screenValues[NumConversion(i * 4 + 3)].doorRight = 0;
		}

		//Win screen cannot go in any direction, and nothing can go to it
		screenValues[winScreen].doorUp = 0;
		screenValues[winScreen].doorDown = 0;
		screenValues[winScreen].doorLeft = 0;
		screenValues[winScreen].doorRight = 0;
		// Works in grid positions to reach the screens above and below the win screen. The index
		// lists in the next two tests are the screens in the map's left and right columns.
		if(NumConversion(winScreen) < 12) screenValues[NumConversion(NumConversion(winScreen) + 4)].doorUp = 0;
		if(NumConversion(winScreen) > 3) screenValues[NumConversion(NumConversion(winScreen) - 4)].doorDown = 0;
		if(winScreen != 0 && winScreen != 2 && winScreen != 8 && winScreen != 10) screenValues[NumConversion(NumConversion(winScreen) - 1)].doorRight = 0;
		if(winScreen != 5 && winScreen != 7 && winScreen != 13 && winScreen != 15) screenValues[NumConversion(NumConversion(winScreen) + 1)].doorLeft = 0;

		// Must follow the win walls, because it reopens the single boss–win door. It must also
		// precede matching, which leaves already-set doors untouched.
		GenerateBossWalls();

		//Matching doors
		for(int i = 0; i < 16; i++) {
			// Filling only negative doors keeps walls and boss codes intact. Bottom-row screens
			// already hold 0, so the +4 step never goes past the last row.
			if(screenValues[i].doorDown < 0) {
				// The upper bound is exclusive, so down codes are 1-8 and right codes 1-5; the
				// neighbour's facing door gets the same code.
				screenValues[i].doorDown = Random.Range(1, 9);
				screenValues[NumConversion(NumConversion(i) + 4)].doorUp = screenValues[i].doorDown;
			}
			// Skips right-column screens, which have no neighbour to the right.
			if(i != 5 && i != 7 && i != 13 && i != 15){
				if(screenValues[i].doorRight < 0) {
					screenValues[i].doorRight = Random.Range(1, 6);
					screenValues[NumConversion(NumConversion(i) + 1)].doorLeft = screenValues[i].doorRight;
				}
			}
		}
	}

	/// <summary>
	/// The first four tests wall, on both sides, any boss door that leads out of the castle
	/// quadrant. The second group sets fixed codes on the boss's doors inside the castle.
	/// </summary>
	private void GenerateBossWalls() { 
		//Boss Door Walls
		if(NumConversion(NumConversion(bossScreen) - 1) < 4 * castle && NumConversion(bossScreen) != 4 * castle) { //If the screen to the left is outside the castle and bossScreen is not on the left, wall off the door
			screenValues[bossScreen].doorLeft = 0;
			screenValues[NumConversion(NumConversion(bossScreen) - 1)].doorRight = 0;
		}
		// The extra position test stops a +1 step from wrapping to the next row. Example: castle
		// 1, boss 7 at position 7, where the right step gives position 8 (index 8 > 7), but 7
		// equals 4*castle+3, so no wall is set.
		if(NumConversion(NumConversion(bossScreen) + 1) > (4 * castle) + 3 && NumConversion(bossScreen) != (4 * castle) + 3) {
			screenValues[bossScreen].doorRight = 0;
			screenValues[NumConversion(NumConversion(bossScreen) + 1)].doorLeft = 0;
		}
		// Vertical walls apply only when the castle is a bottom quadrant (castle > 1) for up, or a
		// top one (castle < 2) for down.
		if(NumConversion(NumConversion(bossScreen) - 4) < 4 * castle && castle > 1) {
			screenValues[bossScreen].doorUp = 0;
			screenValues[NumConversion(NumConversion(bossScreen) - 4)].doorDown = 0;
		}
		if(NumConversion(NumConversion(bossScreen) + 4) > (4 * castle) + 3 && castle < 2) {
			screenValues[bossScreen].doorDown = 0;
			screenValues[NumConversion(NumConversion(bossScreen) + 4)].doorUp = 0;
		}



		// The door shared with the win screen gets 6 horizontally or 9 vertically on the boss side
		// and 2 on the win side. Any other open boss door gets 2 on the boss side and 6 or 9 on
		// the neighbour. The ±1 and ±2 steps are index moves inside the quadrant. They hold
		// because a step that would leave the castle already met a wall above, which the != 0 test
		// skips.
		if(bossScreen != 0 && bossScreen != 2 && bossScreen != 8 && bossScreen != 10) { //Cannot go left
			if(screenValues[bossScreen - 1].specialty == "Win") {
				screenValues[bossScreen].doorLeft = 6;
				screenValues[bossScreen - 1].doorRight = 2;
			}
			else if(screenValues[bossScreen].doorLeft != 0) {
				screenValues[bossScreen].doorLeft = 2;
				screenValues[bossScreen - 1].doorRight = 6;
			}
		}
		if(bossScreen != 5 && bossScreen != 7 && bossScreen != 13 && bossScreen != 15) { //Cannot go right
			if(screenValues[bossScreen + 1].specialty == "Win") {
				screenValues[bossScreen].doorRight = 6;
				screenValues[bossScreen + 1].doorLeft = 2;
			}
			else if(screenValues[bossScreen].doorRight != 0) {
				screenValues[bossScreen].doorRight = 2;
				screenValues[bossScreen + 1].doorLeft = 6;
			}
		}
		// A ±2 step in quadrant order is the vertical neighbour in the same quadrant.
		if(NumConversion(bossScreen) > 3) { //Cannot go up
			if(screenValues[bossScreen - 2].specialty == "Win") {
				screenValues[bossScreen].doorUp = 9;
				screenValues[bossScreen - 2].doorDown = 2;
			}
			else if(screenValues[bossScreen].doorUp != 0) {
				screenValues[bossScreen].doorUp = 2;
				screenValues[bossScreen - 2].doorDown = 9;
			}
		}
		if(NumConversion(bossScreen) < 12) { //Cannot go down
			if(screenValues[bossScreen + 2].specialty == "Win") {
				screenValues[bossScreen].doorDown = 9;
				screenValues[bossScreen + 2].doorUp = 2;
			}
			else if(screenValues[bossScreen].doorDown != 0) {
				screenValues[bossScreen].doorDown = 2;
				screenValues[bossScreen + 2].doorUp = 9;
			}
		}
	}

	private void CountLayouts() {
		// Fills each pool with 0 to Length-1. The lists are only added to here, so it runs once
		// per Awake.
		for(int i = 0; i < grassLayouts.Length; i++) grassLength.Add(i);
		for(int i = 0; i < desertLayouts.Length; i++) desertLength.Add(i);
		for(int i = 0; i < flowerLayouts.Length; i++) flowerLength.Add(i);
		for(int i = 0; i < forestLayouts.Length; i++) forestLength.Add(i);
		for(int i = 0; i < snowLayouts.Length; i++) snowLength.Add(i);
		for(int i = 0; i < caveLayouts.Length; i++) caveLength.Add(i);
		for(int i = 0; i < swampLayouts.Length; i++) swampLength.Add(i);
		for(int i = 0; i < volcanoLayouts.Length; i++) volcanoLength.Add(i);
		for(int i = 0; i < graveyardLayouts.Length; i++) graveyardLength.Add(i);
		for(int i = 0; i < castleLayouts.Length; i++) castleLength.Add(i);
	}

	private void DetermineLayouts() {
		//Create lists to store how long each layout list is so no layouts get repeated
		CountLayouts();

		//Specific screen layouts
		for(int i = 0; i < 16; i++) {
			int rand = 0;
			// Spawn and Freebie handle only Grass, Flower and Desert; FireLock handles Forest,
			// Snow and Cave; JumpLock handles Swamp, Volcano and Graveyard. Any other biome leaves
			// the layout unset.
			if(screenValues[i].specialty == "Spawn") {
				if(screenValues[i].biome == "Grass") screenValues[i].layout = grassSpawnLayouts[Random.Range(0, grassSpawnLayouts.Length)];
				else if(screenValues[i].biome == "Flower") screenValues[i].layout = flowerSpawnLayouts[Random.Range(0, flowerSpawnLayouts.Length)];
				else if(screenValues[i].biome == "Desert") screenValues[i].layout = desertSpawnLayouts[Random.Range(0, desertSpawnLayouts.Length)];
			}
			else if(screenValues[i].specialty == "Freebie") {
				if(screenValues[i].biome == "Grass") screenValues[i].layout = grassItemLayouts[Random.Range(0, grassItemLayouts.Length)];
				else if(screenValues[i].biome == "Flower") screenValues[i].layout = flowerItemLayouts[Random.Range(0, flowerItemLayouts.Length)];
				else if(screenValues[i].biome == "Desert") screenValues[i].layout = desertItemLayouts[Random.Range(0, desertItemLayouts.Length)];
			}
			else if(screenValues[i].specialty == "FireLock") {
				if(screenValues[i].biome == "Forest") screenValues[i].layout = forestItemLayouts[Random.Range(0, forestItemLayouts.Length)];
				else if(screenValues[i].biome == "Snow") screenValues[i].layout = snowItemLayouts[Random.Range(0, snowItemLayouts.Length)];
				else if(screenValues[i].biome == "Cave") screenValues[i].layout = caveItemLayouts[Random.Range(0, caveItemLayouts.Length)];
			}
			else if(screenValues[i].specialty == "JumpLock") {
				if(screenValues[i].biome == "Swamp") screenValues[i].layout = swampItemLayouts[Random.Range(0, swampItemLayouts.Length)];
				else if(screenValues[i].biome == "Volcano") screenValues[i].layout = volcanoItemLayouts[Random.Range(0, volcanoItemLayouts.Length)];
				else if(screenValues[i].biome == "Graveyard") screenValues[i].layout = graveyardItemLayouts[Random.Range(0, graveyardItemLayouts.Length)];
			}
			else if(screenValues[i].specialty == "BossFight") {
				// A boss name outside the three known ones falls back to entry 0.
				int boss = 0;
				if(chosenBoss == "Mac") boss = 0;
				else if(chosenBoss == "Jack") boss = 1;
				else if(chosenBoss == "Papa") boss = 2;
				screenValues[i].layout = bossLayouts[boss];
			}
			else if(screenValues[i].specialty == "Win") {
				screenValues[i].layout = winLayouts[Random.Range(0, winLayouts.Length)];
			}
			else if(screenValues[i].specialty == "Fairy") {
				screenValues[i].layout = fairyLayouts[Random.Range(0, fairyLayouts.Length)];
			}
			else if(screenValues[i].biome == "Grass") {
				// Each biome array needs at least as many layouts as plain screens of that biome.
				// Otherwise Random.Range(0, 0) returns 0 and indexing the empty pool throws.
				rand = Random.Range(0, grassLength.Count);
				screenValues[i].layout = grassLayouts[grassLength[rand]];
				// Removes by value; pool entries are unique, so exactly the drawn index goes and
				// no layout repeats within a map.
				grassLength.Remove(grassLength[rand]);
			}
			else if(screenValues[i].biome == "Flower") {
				rand = Random.Range(0, flowerLength.Count);
				screenValues[i].layout = flowerLayouts[flowerLength[rand]];
				flowerLength.Remove(flowerLength[rand]);
			}
			else if(screenValues[i].biome == "Desert") {
				rand = Random.Range(0, desertLength.Count);
				screenValues[i].layout = desertLayouts[desertLength[rand]];
				desertLength.Remove(desertLength[rand]);
			}
			else if(screenValues[i].biome == "Forest") {
				rand = Random.Range(0, forestLength.Count);
				screenValues[i].layout = forestLayouts[forestLength[rand]];
				forestLength.Remove(forestLength[rand]);
			}
			else if(screenValues[i].biome == "Snow") {
				rand = Random.Range(0, snowLength.Count);
				screenValues[i].layout = snowLayouts[snowLength[rand]];
				snowLength.Remove(snowLength[rand]);
			}
			else if(screenValues[i].biome == "Cave") {
				rand = Random.Range(0, caveLength.Count);
				screenValues[i].layout = caveLayouts[caveLength[rand]];
				caveLength.Remove(caveLength[rand]);
			}
			else if(screenValues[i].biome == "Swamp") {
				rand = Random.Range(0, swampLength.Count);
				screenValues[i].layout = swampLayouts[swampLength[rand]];
				swampLength.Remove(swampLength[rand]);
			}
			else if(screenValues[i].biome == "Volcano") {
				rand = Random.Range(0, volcanoLength.Count);
				screenValues[i].layout = volcanoLayouts[volcanoLength[rand]];
				volcanoLength.Remove(volcanoLength[rand]);
			}
			else if(screenValues[i].biome == "Graveyard") {
				rand = Random.Range(0, graveyardLength.Count);
				screenValues[i].layout = graveyardLayouts[graveyardLength[rand]];
				graveyardLength.Remove(graveyardLength[rand]);
			}
			else if(screenValues[i].biome == "Castle") {
				rand = Random.Range(0, castleLength.Count);
				screenValues[i].layout = castleLayouts[castleLength[rand]];
				castleLength.Remove(castleLength[rand]);
			}
		}
	}

	private void DetermineFreeMedal() {
		// The value is fixed regardless of the map; outside build index 1 this never runs and the
		// field stays "Undefined".
		firstItem = "Fire";
	}

	/// <summary>
	/// Each getter takes a screenValues index in quadrant order, not a grid position.
	/// </summary>
	public int GetUpDoors(int screenNum) {
		return screenValues[screenNum].doorUp;
	}

	public int GetDownDoors(int screenNum) {
		return screenValues[screenNum].doorDown;
	}

	public int GetLeftDoors(int screenNum) {
		return screenValues[screenNum].doorLeft;
	}

	public int GetRightDoors(int screenNum) {
		return screenValues[screenNum].doorRight;
	}

	public string GetFirstMedal() {
		return firstItem;
	}

	public string GetSpecialty(int screenNum) {
		return screenValues[screenNum].specialty;
	}

	public string GetBiome(int screenNum) {
		return screenValues[screenNum].biome;
	}

	public Texture2D GetLayout(int curScreen) {
		return screenValues[curScreen].layout;
	}

	public string GetStartBiome() {
		return startingType;
	}

	public string GetFireBiome() {
		return fireType;
	}

	public string GetJumpBiome() {
		return jumpType;
	}

	/// <summary>
	/// On the title path only quadrant 0 holds a biome.
	/// </summary>
	public string GetQuadrantBiomes(int quadrant) {
		return quadrantBiomes[quadrant];
	}
}
