/*
 * Builds the game's particle effects on top of ParticleEngine: enemy deaths, coin sparkles,
 * rare-coin bursts with a digit popup, power-up pickups, ramp break-ups, smoke and character
 * debris. InitInfo must run first, because it registers every particle region and stores the
 * returned ids in fields that all the Add methods read. Most builders stack on each other:
 * AddTimedStationary and AddTimedStationaryNoScale create a particle and attach fade, scale and
 * rotate effects, and the travel, gravity and character variants then add a Translate effect to
 * the result. Each frame, Tick scrolls every particle left with the level's scroll speed while the
 * game is running.
 */
using System;
using UnityEngine;
using ALRITRA.Engine.Animation;
using ALRITRA.Engine.Audio;
using ALRITRA.Engine.Assets;

public class GameParticleEngine : ParticleEngine
{

	/// <summary>
	/// Sets the length of both trashId and trashSounds, so one random index from
	/// SetupRandomPylonOnQuad is valid in both arrays.
	/// </summary>
	public const int TRASH_COUNT = 8;


	/// <summary>
	/// Registers every region with AddParticleInfo and keeps the returned ids; the Add methods use
	/// these fields, so this has to run before any of them. The four numbers for each region are
	/// passed through unchanged.
	/// </summary>
	public override void InitInfo()
	{

		//clouds
		cloud1Id = AddParticleInfo(95, 300, 160, 333);
		cloud2Id = AddParticleInfo(85, 341, 116, 371);
		cloud3Id = AddParticleInfo(140, 342, 170, 362);
		methaneCloud1Id = AddParticleInfo(630, 22, 696, 56);
		methaneCloud2Id = AddParticleInfo(620, 65, 652, 94);
		methaneCloud3Id = AddParticleInfo(677, 65, 706, 86);

		//star
		star1Id = AddParticleInfo(19, 307, 33, 326);
		star2Id = AddParticleInfo(44, 317, 69, 346);
		star3Id = AddParticleInfo(17, 334, 36, 366);
		
		//digits
		digitId[0] = AddParticleInfo(182, 335, 195, 352);
		// digitId holds five entries, one for each count from 1 to 5 that AddRareCoinCollection
		// can show.
		digitId[1] = AddParticleInfo(196, 334, 210, 349);
		digitId[2] = AddParticleInfo(211, 335, 224, 350);
		digitId[3] = AddParticleInfo(226, 334, 239, 349);
		digitId[4] = AddParticleInfo(242, 335, 254, 350);

		rampOcean1Id = AddParticleInfo(176, 234, 218, 274);
		rampOcean2Id = AddParticleInfo(231, 265, 259, 288);
		rampOcean3Id = AddParticleInfo(187, 288, 229, 309);
		rampLandfill1Id = AddParticleInfo(269, 242, 308, 260);
		rampLandfill2Id = AddParticleInfo(320, 237, 359, 284);
		rampLandfill3Id = AddParticleInfo(273, 268, 314, 289);

		//machine parts
		machinePart1Id = AddParticleInfo(282, 309, 339, 327);
		machinePart2Id = AddParticleInfo(271, 337, 300, 366);
		machinePart3Id = AddParticleInfo(321, 333, 347, 370);

		//character particles
		popcorn1Id = AddParticleInfo(15, 240, 29, 252);
		popcorn2Id = AddParticleInfo(40, 239, 54, 255);
		popcorn3Id = AddParticleInfo(28, 264, 42, 279);

		binBrute1Id = AddParticleInfo(16, 51, 27, 58);
		binBrute2Id = AddParticleInfo(37, 32, 52, 44);
		binBrute3Id = AddParticleInfo(41, 65, 59, 79);

		fishBowl1Id = AddParticleInfo(85, 51, 95, 58);
		fishBowl2Id = AddParticleInfo(105, 32, 120, 44);
		fishBowl3Id = AddParticleInfo(109, 65, 127, 79);

		trashRat1Id = AddParticleInfo(156, 51, 166, 58);
		trashRat2Id = AddParticleInfo(177, 32, 192, 44);
		trashRat3Id = AddParticleInfo(181, 65, 199, 79);

		burpySlurpy1Id = AddParticleInfo(228, 52, 238, 58);
		burpySlurpy2Id = AddParticleInfo(249, 32, 263, 44);
		burpySlurpy3Id = AddParticleInfo(252, 65, 270, 79);

		skabbyShark1Id = AddParticleInfo(300, 51, 310, 58);
		skabbyShark2Id = AddParticleInfo(321, 32, 336, 44);
		skabbyShark3Id = AddParticleInfo(325, 65, 343, 79);

		spewster1Id = AddParticleInfo(14, 126, 24, 133);
		spewster2Id = AddParticleInfo(35, 108, 50, 120);
		spewster3Id = AddParticleInfo(39, 141, 57, 155);

		stickyPop1Id = AddParticleInfo(95, 129, 105, 136);
		stickyPop2Id = AddParticleInfo(116, 110, 126, 117);
		stickyPop3Id = AddParticleInfo(119, 143, 129, 150);

		blowFly1Id = AddParticleInfo(166, 129, 176, 136);
		blowFly2Id = AddParticleInfo(187, 110, 197, 117);
		blowFly3Id = AddParticleInfo(191, 143, 201, 150);

		trashola1Id = AddParticleInfo(241, 129, 251, 136);
		trashola2Id = AddParticleInfo(262, 110, 272, 117);
		trashola3Id = AddParticleInfo(265, 143, 275, 150);

		scumGum1Id = AddParticleInfo(307, 129, 317, 136);
		scumGum2Id = AddParticleInfo(328, 110, 338, 117);
		scumGum3Id = AddParticleInfo(332, 143, 342, 150);

		sourSnail1Id = AddParticleInfo(19, 188, 29, 195);
		sourSnail2Id = AddParticleInfo(40, 169, 50, 176);
		sourSnail3Id = AddParticleInfo(43, 202, 53, 209);

		trashapillar1Id = AddParticleInfo(95, 188, 105, 195);
		trashapillar2Id = AddParticleInfo(115, 169, 125, 176);
		trashapillar3Id = AddParticleInfo(119, 202, 129, 209);

		wastedBanana1Id = AddParticleInfo(168, 193, 178, 200);
		wastedBanana2Id = AddParticleInfo(189, 174, 199, 181);
		wastedBanana3Id = AddParticleInfo(193, 207, 203, 214);

		garbageGull1Id = AddParticleInfo(248, 189, 273, 208);

		shoccoli1Id = AddParticleInfo(310, 177, 323, 187);
		shoccoli2Id = AddParticleInfo(316, 204, 326, 214);
		shoccoli3Id = AddParticleInfo(339, 191, 352, 202);

		sickGarlic1Id = AddParticleInfo(97, 240, 118, 254);
		sickGarlic2Id = AddParticleInfo(104, 273, 116, 282);
		sickGarlic3Id = AddParticleInfo(134, 256, 140, 270);

		//trash (no purpose)
		trashId[0] = AddParticleInfo(518, 110, 567, 134);
		// The order of trashId matters: SetupRandomPylonOnQuad returns an index into it, and
		// PlayTrashSound uses that same index to look up trashSounds.
		trashId[1] = AddParticleInfo(581, 100, 637, 138);
		trashId[2] = AddParticleInfo(642, 101, 678, 136);
		trashId[3] = AddParticleInfo(521, 140, 556, 178);
		trashId[4] = AddParticleInfo(574, 146, 627, 177);
		trashId[5] = AddParticleInfo(643, 151, 685, 177);
		trashId[6] = AddParticleInfo(509, 185, 575, 215);
		trashId[7] = AddParticleInfo(591, 183, 637, 225);

		//pylon sound associations
		trashSounds[0] = AudioManager.SoundFiles.SFX_Pylon_Splat;
		// Entry i of trashSounds is the sound for trashId[i]. Changing the order of either array
		// without the other gives a pylon the wrong sound.
		trashSounds[1] = AudioManager.SoundFiles.SFX_Pylon_Splat;
		trashSounds[2] = AudioManager.SoundFiles.SFX_Pylon_Splat;
		trashSounds[3] = AudioManager.SoundFiles.SFX_Pylon_Sticks;
		trashSounds[4] = AudioManager.SoundFiles.SFX_Pylon_Splat;
		trashSounds[5] = AudioManager.SoundFiles.SFX_Pylon_Hard;
		trashSounds[6] = AudioManager.SoundFiles.SFX_Pylon_Sticks;
		trashSounds[7] = AudioManager.SoundFiles.SFX_Pylon_Hard;

	}

	/// <summary>
	/// base.Tick runs first and then shifts the particles. While the game is running, everything
	/// moves by -GlobalScrollSpeed * deltaTime on x; for example, speed 4 at 0.02 s per frame gives
	/// -0.08 per frame.
	/// </summary>
	public override void Tick()
	{

		base.Tick();

		if (SpawnEngine.Instance != null && !SpawnManager.Instance.GameStopped) {
			ShiftAllParticles(new Vector3(-SpawnEngine.Instance.GlobalScrollSpeed * Time.deltaTime,0,0));
		} // end if
		
	}

	/// <summary>
	/// Range(0,3) on ints returns 0, 1 or 2 because the upper bound is excluded. 0 and 1 are
	/// handled in the switch, and 2 falls through to info3Id, so each id is picked about a third of
	/// the time.
	/// </summary>
	public int GetRandomParticle3(int info1Id, int info2Id, int info3Id)
	{

		int rand = UnityEngine.Random.Range(0,3);

		switch (rand) {
		case 0:
			return info1Id;
		case 1:
			return info2Id;
		}

		return info3Id;

	}

	/// <summary>
	/// Every builder in this class treats 0 from CreateParticle or AddParticleEffect as failure. If
	/// creation fails, the method returns 0 at once. If one effect fails, only that effect is
	/// skipped and the particle is still returned.
	/// </summary>
	public int AddTimedStationary(int infoId, float lifeTime, Vector3 position, float lifeIntro)
	{

		int newParticleId = CreateParticle(infoId, lifeTime, position);

		if (newParticleId == 0) return 0;

		Particle newParticle = GetParticle(newParticleId);

		// A lifeIntro of 0 or less leaves the particle without an intro; the shorter overloads
		// pass 0 for this case.
		if (lifeIntro > 0) {
			newParticle.SetLifeIntro(lifeIntro);
		} // end if

		//set up fade out
		int fadeEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Fade);
		
		if (fadeEffectIndex != 0) {
			InitFadeEffect(newParticle, fadeEffectIndex, 1.0f, 0.0f);
		} // end if

		//set up scale up/down
		int scaleEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Scale);
		
		if (scaleEffectIndex != 0) {
			// The scale goes from a random start between 0.5 and 1.0 to a random end between 1.5
			// and 2.0, so the particle always grows.
			InitScaleEffect(newParticle, scaleEffectIndex, UnityEngine.Random.Range(0.5f, 1.0f), UnityEngine.Random.Range(1.5f, 2.0f));
		} // end if

		//set up rotation
		int rotateEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Rotate);
		
		if (rotateEffectIndex != 0) {

			// Range(0,2) on ints gives 0 or 1, so spin direction is a coin toss. The end angle is
			// then 270 to 450 either way, for example -300 when rotDir is -1.
			float rotDir = (UnityEngine.Random.Range(0,2) == 0) ? 1:-1;

			InitRotateEffect(newParticle, rotateEffectIndex, 0f, UnityEngine.Random.Range(270f,450f) * rotDir);

		} // end if

		return newParticleId;
		
	}

	public int AddTimedStationary(int infoId, float lifeTime, Vector3 position)
	{
		return AddTimedStationary(infoId, lifeTime, position, 0);
	}

	/// <summary>
	/// Same as AddTimedStationary but without the Scale effect: fade and rotate only. The gravity
	/// and character builders use this version.
	/// </summary>
	public int AddTimedStationaryNoScale(int infoId, float lifeTime, Vector3 position, float lifeIntro)
	{
		
		int newParticleId = CreateParticle(infoId, lifeTime, position);
		
		if (newParticleId == 0) return 0;

		Particle newParticle = GetParticle(newParticleId);
		
		if (lifeIntro > 0) {
			newParticle.SetLifeIntro(lifeIntro);
		} // end if
		
		//set up fade out
		int fadeEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Fade);
		
		if (fadeEffectIndex != 0) {
			InitFadeEffect(newParticle, fadeEffectIndex, 1.0f, 0.0f);
		} // end if

		//set up rotation
		int rotateEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Rotate);
		
		if (rotateEffectIndex != 0) {
			
			float rotDir = (UnityEngine.Random.Range(0,2) == 0) ? 1:-1;
			
			InitRotateEffect(newParticle, rotateEffectIndex, 0f, UnityEngine.Random.Range(270f,450f) * rotDir);
			
		} // end if
		
		return newParticleId;
		
	}

	public int AddTimedStationaryNoScale(int infoId, float lifeTime, Vector3 position)
	{
		return AddTimedStationaryNoScale(infoId, lifeTime, position, 0);
	}
	
	/// <summary>
	/// Adds a Translate effect on top of AddTimedStationary. The target is up to 0.4 to the side
	/// and 0.4 to 0.7 above the start, and its z is always 0 whatever position.z was.
	/// </summary>
	public int AddTimedUpwardTravel(int infoId, float lifeTime, Vector3 position, float lifeIntro)
	{

		int newParticleId = AddTimedStationary(infoId, lifeTime, position, lifeIntro);

		if (newParticleId == 0) return 0;

		Particle newParticle = GetParticle(newParticleId);
		
		int translateEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Translate);
		
		if (translateEffectIndex != 0) {
			InitTranslateEffect(newParticle, translateEffectIndex, position.x + UnityEngine.Random.Range(-0.4f,0.4f),
			                    position.y + UnityEngine.Random.Range(0.4f,0.7f),0);
		} // end if

		return newParticleId;

	}

	public int AddTimedUpwardTravel(int infoId, float lifeTime, Vector3 position)
	{
		return AddTimedUpwardTravel(infoId, lifeTime, position, 0);
	}

	/// <summary>
	/// Uses the no-scale base and then gives the Translate slot to InitGravityBasedEffect, with its
	/// first two arguments random and its last two fixed.
	/// </summary>
	public int AddTimedGravityBased(int infoId, float lifeTime, Vector3 position, float lifeIntro)
	{

		int newParticleId = AddTimedStationaryNoScale(infoId, lifeTime, position, lifeIntro);

		if (newParticleId == 0) return 0;
		
		Particle newParticle = GetParticle(newParticleId);
		
		int translateEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Translate);
		
		if (translateEffectIndex != 0) {
			InitGravityBasedEffect(newParticle, translateEffectIndex, UnityEngine.Random.Range(-0.6f,0.6f),UnityEngine.Random.Range(2.4f,3f),-5.4f,0.2f);
		} // end if
		
		return newParticleId;

	}

	public int AddTimedGravityBased(int infoId, float lifeTime, Vector3 position)
	{
		return AddTimedGravityBased(infoId, lifeTime, position, 0);
	}

	/// <summary>
	/// Moves the particle to the given point instead of to a random offset. The other effects from
	/// AddTimedStationary still apply.
	/// </summary>
	public int AddTimedTravel(int infoId, float lifeTime, Vector3 position, Vector3 to, float lifeIntro)
	{
		
		int newParticleId = AddTimedStationary(infoId, lifeTime, position, lifeIntro);
		
		if (newParticleId == 0) return 0;
		
		Particle newParticle = GetParticle(newParticleId);
		
		int translateEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Translate);
		
		if (translateEffectIndex != 0) {
			InitTranslateEffect(newParticle, translateEffectIndex, to.x,to.y,to.z);
		} // end if
		
		return newParticleId;
		
	}

	public int AddTimedTravel(int infoId, float lifeTime, Vector3 position, Vector3 to)
	{
		return AddTimedTravel(infoId, lifeTime, position, to, 0);
	}

	/// <summary>
	/// The "Simple" builders only differ from the "Timed" ones in picking a random lifetime between
	/// 0.7 and 1.0.
	/// </summary>
	public int AddSimpleStationary(int infoId, Vector3 position, float lifeIntro)
	{
		return AddTimedStationary(infoId, UnityEngine.Random.Range(0.7f,1.0f), position, lifeIntro);
	}

	public int AddSimpleStationary(int infoId, Vector3 position)
	{
		return AddSimpleStationary(infoId, position, 0);
	}

	/// <summary>
	/// The same upward drift as AddTimedUpwardTravel, but with the random lifetime from
	/// AddSimpleStationary; the target z is also 0 here.
	/// </summary>
	public int AddSimpleUpwardTravel(int infoId, Vector3 position, float lifeIntro)
	{
		
		int newParticleId = AddSimpleStationary(infoId, position, lifeIntro);
		
		if (newParticleId == 0) return 0;
		
		Particle newParticle = GetParticle(newParticleId);
		
		int translateEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Translate);
		
		if (translateEffectIndex != 0) {
			InitTranslateEffect(newParticle, translateEffectIndex, position.x + UnityEngine.Random.Range(-0.4f,0.4f),
			                    position.y + UnityEngine.Random.Range(0.4f,0.7f),0);
		} // end if
		
		return newParticleId;
		
	}
	
	public int AddSimpleUpwardTravel(int infoId, Vector3 position)
	{
		return AddSimpleUpwardTravel(infoId, position, 0);
	}

	public int AddSimpleTravel(int infoId, Vector3 position, Vector3 to, float lifeIntro)
	{
		
		int newParticleId = AddSimpleStationary(infoId, position, lifeIntro);
		
		if (newParticleId == 0) return 0;
		
		Particle newParticle = GetParticle(newParticleId);
		
		int translateEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Translate);
		
		if (translateEffectIndex != 0) {
			InitTranslateEffect(newParticle, translateEffectIndex, to.x,to.y,to.z);
		} // end if
		
		return newParticleId;
		
	}
	
	public int AddSimpleTravel(int infoId, Vector3 position, Vector3 to)
	{
		return AddSimpleTravel(infoId, position, to, 0);
	}

	/// <summary>
	/// A short sparkle: its lifetime is 0.2 to 0.35, it fades and grows, and it has no rotation or
	/// movement.
	/// </summary>
	public int AddSimpleGlitter(int infoId, Vector3 position, float lifeIntro)
	{
		
		int newParticleId = CreateParticle(infoId, UnityEngine.Random.Range(0.2f,0.35f), position);
		
		if (newParticleId == 0) return 0;
		
		Particle newParticle = GetParticle(newParticleId);
		
		if (lifeIntro > 0) {
			newParticle.SetLifeIntro(lifeIntro);
		} // end if
		
		//set up fade out
		int fadeEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Fade);
		
		if (fadeEffectIndex != 0) {
			InitFadeEffect(newParticle, fadeEffectIndex, 1.0f, 0.0f);
		} // end if
		
		//set up scale up/down
		int scaleEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Scale);
		
		if (scaleEffectIndex != 0) {
			InitScaleEffect(newParticle, scaleEffectIndex, UnityEngine.Random.Range(0.5f, 1.0f), UnityEngine.Random.Range(1.5f, 2.0f));
		} // end if
		
		return newParticleId;
		
	}
	
	public int AddSimpleGlitter(int infoId, Vector3 position)
	{
		return AddSimpleGlitter(infoId, position, 0);
	}

	/// <summary>
	/// Creates the particle with info id 0 and a lifetime of 1.0. Once the animation is installed,
	/// the lifetime is replaced by the sequence length.
	/// </summary>
	public int AddPersistentAnimation(Vector3 position, AssetManager.PersistentSequences persistentSequence, Vector3 sequenceOffset)
	{
		
		int newParticleId = CreateParticle(0, 1.0f, position);
		
		if (newParticleId == 0) {
			return 0;
		} // end if
				
		Particle newParticle = GetParticle(newParticleId);

		// Adds a PersistentAnimation component to the particle's quad. Its sequence must be set
		// before InitAnimation, because ThisSequence is read right after.
		PersistentAnimation persistentAnim = (PersistentAnimation) newParticle.InstallComponentOnQuad(typeof(PersistentAnimation));
		
		persistentAnim.thisPersistentObject = persistentSequence;
		persistentAnim.InitAnimation();

		// A zero offset means no offset modifier is installed.
		if (sequenceOffset != Vector3.zero) {
			persistentAnim.ThisSequence.SetOffsetModifier(new ALRITRA.Engine.Animation.Sequence.SimpleOffsetModifier(sequenceOffset));	
		} // end if
		
		// The lifetime is the sequence Count divided by 24, for example 36 entries gives 1.5. The
		// particle ends when the sequence has played once at that rate.
		float lifeTime = persistentAnim.ThisSequence.Count / 24f;
		
		newParticle.SetLifeTime(lifeTime);
		
		return newParticleId;

	}

	public int AddPersistentAnimation(Vector3 position, AssetManager.PersistentSequences persistentSequence)
	{
		return AddPersistentAnimation(position, persistentSequence, Vector3.zero);
	}

	/// <summary>
	/// The loop runs exactly once and adds one of each cloud, each with its own random intro of 0
	/// to 0.2 so they do not all appear together.
	/// </summary>
	public void AddEnemyDeath(Vector3 position)
	{

		for (int itr = 0; itr < 1; itr++) {
			AddSimpleUpwardTravel(cloud1Id, position, UnityEngine.Random.Range(0f,0.2f));
			AddSimpleUpwardTravel(cloud2Id, position, UnityEngine.Random.Range(0f,0.2f));
			AddSimpleUpwardTravel(cloud3Id, position, UnityEngine.Random.Range(0f,0.2f));
		} // end for

		//add machine parts
		for (int machineItr = 0; machineItr < 3; machineItr++) {
			// Three machine parts, each picked at random, fall under gravity for 2.5 and are
			// scaled to 0.6.
			int particleId = AddTimedGravityBased(GetRandomParticle3(machinePart1Id, machinePart2Id, machinePart3Id),2.5f,position);
			if (particleId != 0) SetParticleUniformScale(particleId, 0.6f);
		} // end for

		// The animation goes to SpawnEngine.Instance.MainParticleEngine rather than to this
		// engine, and is offset by (-0.5, -0.3, -5).
		SpawnEngine.Instance.MainParticleEngine.AddPersistentAnimation(position,AssetManager.PersistentSequences.POW_AM,new Vector3(-0.5f,-0.3f,-5f));

	}

	/// <summary>
	/// Three sparkles, one for each star region, each moved up to 0.1 in x and y from the coin and
	/// each starting after a random intro of 0 to 0.1.
	/// </summary>
	public void AddCoinGlitter(Vector3 position)
	{

		Vector3 newPosition = position + new Vector3(UnityEngine.Random.Range(-0.1f,0.1f),UnityEngine.Random.Range(-0.1f,0.1f),0);
		AddSimpleGlitter(star1Id,newPosition,UnityEngine.Random.Range(0f,0.1f));

		newPosition = position + new Vector3(UnityEngine.Random.Range(-0.1f,0.1f),UnityEngine.Random.Range(-0.1f,0.1f),0);
		AddSimpleGlitter(star2Id,newPosition,UnityEngine.Random.Range(0f,0.1f));

		newPosition = position + new Vector3(UnityEngine.Random.Range(-0.1f,0.1f),UnityEngine.Random.Range(-0.1f,0.1f),0);
		AddSimpleGlitter(star3Id,newPosition,UnityEngine.Random.Range(0f,0.1f));

	}

	public void AddRareCoinCollection(Vector3 position)
	{

		//star burst
		float theta = 0;
		// Ten stars fly out from the coin to points spaced evenly on a circle of radius 0.9, with
		// theta growing by 2π/10 each time. The first goes to (0.9, 0) and the second to about
		// (0.73, 0.53).
		for (int particleCount = 0; particleCount < 10; particleCount++) {

			Vector3 newPosition = position + new Vector3(Mathf.Cos(theta) * 0.9f, Mathf.Sin(theta) * 0.9f, 0);
			AddTimedTravel(star2Id,1.2f,position,newPosition);
			theta += 2*Mathf.PI/10;

		} // end for

		//add score popup
		int coinsCollected = SpawnEngine.Instance.GetRareCoinsCollected() + 1;

		// Only counts from 1 to 5 have a digit region. Any other count shows the star burst
		// without a popup.
		if (coinsCollected >= 1 && coinsCollected <= 5) {

			int infoId = digitId[coinsCollected - 1];

			// The digit is built by hand rather than with AddTimedStationary, so it does not
			// rotate. It has a fixed scale from 0.8 to 1.5 and rises 0.5 over its lifetime of 1.2.
			int particleId = CreateParticle(infoId, 1.2f, position);
			
			if (particleId != 0) {
				
				//set up fade out
				Particle newParticle = GetParticle(particleId);
				
				int fadeEffectIndex = AddParticleEffect(particleId, ParticleEffect.Fade);
				
				if (fadeEffectIndex != 0) {
					InitFadeEffect(newParticle, fadeEffectIndex, 1.0f, 0.0f);
				} // end if

				//set up scale up/down
				int scaleEffectIndex = AddParticleEffect(particleId, ParticleEffect.Scale);
				
				if (scaleEffectIndex != 0) {
					InitScaleEffect(newParticle, scaleEffectIndex, 0.8f, 1.5f);
				} // end if

				Vector3 newPosition = position + new Vector3(0f,0.5f,0f);
				
				int translateEffectIndex = AddParticleEffect(particleId, ParticleEffect.Translate);
				
				if (translateEffectIndex != 0) {

					InitTranslateEffect(newParticle, translateEffectIndex, newPosition.x,newPosition.y,newPosition.z);
					
				} // end if

			} // end if

		} // end if
		
	}

	/// <summary>
	/// Five trash pieces, each picked at random with repeats possible, fall under gravity at scale
	/// 0.8, followed by three random clouds drifting upward.
	/// </summary>
	public void AddPowerupCollection(Vector3 position)
	{

		for (int collectionItr = 0; collectionItr < 5; collectionItr++) {

			int i = UnityEngine.Random.Range(0, trashId.Length);
			int particleId = AddTimedGravityBased(trashId[i],2.5f,position);	

			if (particleId != 0) SetParticleUniformScale(particleId, 0.8f);

		} // end for

		for (int cloudItr = 0; cloudItr < 3; cloudItr++) {
			AddSimpleUpwardTravel(GetRandomParticle3(cloud1Id,cloud2Id,cloud3Id),position);
		} // end for
		
	}

	/// <summary>
	/// A ramp with the style "Ocean" uses the ocean pieces; every other style uses the landfill
	/// pieces.
	/// </summary>
	public void AddRamp(Platform ramp)
	{
		
		int piece1,piece2,piece3;

		if (ramp.IsStyle("Ocean")) {
			piece1 = rampOcean1Id;
			piece2 = rampOcean2Id;
			piece3 = rampOcean3Id;
		} else {
			piece1 = rampLandfill1Id;
			piece2 = rampLandfill2Id;
			piece3 = rampLandfill3Id;
		} // end if

		Vector3 position = ramp.transform.position;
		float theta = ramp.GetRampAngle();
		float platformSpan = ramp.GetPlatformSpan();

		// GetRampAngle is converted from degrees to radians, so unitVector is a unit step along
		// the ramp surface in the x-y plane.
		Vector3 unitVector = new Vector3(Mathf.Cos(theta * Mathf.Deg2Rad), Mathf.Sin(theta * Mathf.Deg2Rad), 0);
		Vector3 newPosition;

		//piece particles
		float unitLength = platformSpan / 5;
		
		// The pieces start half a step in from the ramp's start, at steps of span/5. With span 10,
		// four pieces are placed at 1, 3, 5 and 7 along the ramp, and the fifth slot at 9 is left
		// empty.
		newPosition = position + unitVector * unitLength / 2;
		
		for (int itr = 0; itr < 4; itr++) {
			int particleId = AddTimedGravityBased(GetRandomParticle3(piece1,piece2,piece3),2.5f,newPosition);	
			if (particleId != 0) SetParticleUniformScale(particleId, 0.6f);
			newPosition += unitVector * unitLength;
		} // end for


		//cloud particles
		unitLength = platformSpan / 9;

		// The clouds use steps of span/9 and also start half a step in. With span 9, eight clouds
		// are placed at 0.5 up to 7.5 along the ramp.
		newPosition = position + unitVector * unitLength / 2;

		for (int itr = 0; itr < 8; itr++) {
			AddSimpleUpwardTravel(GetRandomParticle3(cloud1Id,cloud2Id,cloud3Id),newPosition);
			newPosition += unitVector * unitLength;
		} // end for

		// The POW animation is placed at the middle of the ramp, half the span along unitVector,
		// and uses the same offset as AddEnemyDeath.
		SpawnEngine.Instance.MainParticleEngine.AddPersistentAnimation(position + unitVector * (platformSpan / 2),AssetManager.PersistentSequences.POW_AM,new Vector3(-0.5f,-0.3f,-5f));

	}

	public void AddMissileSmoke(Vector3 position)
	{

		int particleId = AddTimedStationary(cloud2Id,0.75f,position);

		if (particleId == 0) return;

		Particle p = GetParticle(particleId);

		// Only this particle has ShouldShift cleared. Every other builder here leaves the flag as
		// CreateParticle set it.
		p.ShouldShift = false;
		
		// This Translate is added after the fade, scale and rotate from AddTimedStationary. The
		// smoke rises 0.8 to 1.1, drifts up to 0.1 to the side, and its target z is 0.
		int translateEffectIndex = AddParticleEffect(particleId, ParticleEffect.Translate);
		
		if (translateEffectIndex != 0) {
			
			InitTranslateEffect(p, translateEffectIndex,
			                    position.x + UnityEngine.Random.Range(-0.1f,0.1f),
			                    position.y + UnityEngine.Random.Range(0.8f,1.1f),0);
			
		} // end if

	}

	/// <summary>
	/// The same rise as AddMissileSmoke but with the methane cloud region, and ShouldShift is left
	/// as it was.
	/// </summary>
	public void AddPlayerFlyCloud(Vector3 position)
	{
		
		int particleId = AddTimedStationary(methaneCloud2Id,0.75f,position);
		
		if (particleId == 0) return;
		
		Particle p = GetParticle(particleId);
		
		int translateEffectIndex = AddParticleEffect(particleId, ParticleEffect.Translate);
		
		if (translateEffectIndex != 0) {
			
			InitTranslateEffect(p, translateEffectIndex,
			                    position.x + UnityEngine.Random.Range(-0.1f,0.1f),
			                    position.y + UnityEngine.Random.Range(0.8f,1.1f),0);
			
		} // end if
		
	}

	/// <summary>
	/// Like AddTimedGravityBased, but the first gravity argument is only positive (0.3 to 1.0), the
	/// second is 1.5 to 2.5, and the fixed third argument is -12 instead of -5.4.
	/// </summary>
	public int AddCharacterParticle(int infoId, float lifeTime, Vector3 position, float lifeIntro)
	{
		
		int newParticleId = AddTimedStationaryNoScale(infoId, lifeTime, position, lifeIntro);
		
		if (newParticleId == 0) return 0;
		
		Particle newParticle = GetParticle(newParticleId);
		
		int translateEffectIndex = AddParticleEffect(newParticleId, ParticleEffect.Translate);
		
		if (translateEffectIndex != 0) {
			InitGravityBasedEffect(newParticle, translateEffectIndex, UnityEngine.Random.Range(0.3f,1.0f),UnityEngine.Random.Range(1.5f,2.5f),-12f,0.2f);
		} // end if
		
		return newParticleId;
		
	}
	
	public int AddCharacterParticle(int infoId, float lifeTime, Vector3 position)
	{
		return AddCharacterParticle(infoId, lifeTime, position, 0);
	}

	public void AddPopcorn(Vector3 position)
	{
		// All the character methods below work the same way: they pick one of three regions, give
		// it a lifetime of 2.5, and scale it to 0.35 if it was created.
		int particleId = AddCharacterParticle(GetRandomParticle3(popcorn1Id,popcorn2Id,popcorn3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}
	
	public void AddBrute(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(binBrute1Id,binBrute2Id,binBrute3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddFish(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(fishBowl1Id,fishBowl2Id,fishBowl3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddRat(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(trashRat1Id,trashRat2Id,trashRat3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddSlurpy(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(burpySlurpy1Id,burpySlurpy2Id,burpySlurpy3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddShark(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(skabbyShark1Id,skabbyShark2Id,skabbyShark3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddSpewster(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(spewster1Id,spewster2Id,spewster3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddPop(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(stickyPop1Id,stickyPop2Id,stickyPop3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddFly(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(blowFly1Id,blowFly2Id,blowFly3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddTrashola(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(trashola1Id,trashola2Id,trashola3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddGum(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(scumGum1Id,scumGum2Id,scumGum3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddSnail(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(sourSnail1Id,sourSnail2Id,sourSnail3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddTrashapillar(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(trashapillar1Id,trashapillar2Id,trashapillar3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddBanana(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(wastedBanana1Id,wastedBanana2Id,wastedBanana3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}
	
	public void AddGull(Vector3 position)
	{
		// The gull has only one region, so there is no random pick.
		int particleId = AddCharacterParticle(garbageGull1Id,2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddShocolli(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(shoccoli1Id,shoccoli2Id,shoccoli3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	public void AddGarlic(Vector3 position)
	{
		int particleId = AddCharacterParticle(GetRandomParticle3(sickGarlic1Id,sickGarlic2Id,sickGarlic3Id),2.5f,position);
		
		if (particleId != 0) SetParticleUniformScale(particleId, 0.35f);
	}

	/// <summary>
	/// Applies a randomly chosen trash region to an existing quad instead of creating a particle.
	/// It swaps in the sheet material and sets the UVs in the order (u1,v1), (u2,v1), (u1,v2),
	/// (u2,v2), so the mesh's four vertices must follow that corner order.
	/// </summary>
	public int SetupRandomPylonOnQuad(GameObject quad, float uniformScale)
	{

		int randomIndex = UnityEngine.Random.Range(0, trashId.Length);
		int infoId = trashId[randomIndex];
		
		ParticleInfo info = GetParticleInfo(infoId);
		
		quad.renderer.material = particleSheet;
		MeshFilter mf = quad.GetComponent<MeshFilter>();
		mf.mesh.uv = new Vector2[] {
			new Vector2(info.u1, info.v1),
			new Vector2(info.u2, info.v1),
			new Vector2(info.u1, info.v2),
			new Vector2(info.u2, info.v2)
		};
		
		// The width is the aspect ratio times the scale, and height and depth are the scale. For
		// example, aspect 2 and scale 0.5 give (1, 0.5, 0.5).
		quad.transform.localScale = new Vector3(info.aspectRatio, 1.0f, 1.0f) * uniformScale;
		
		// The trashId index is returned so the caller can pass it to PlayTrashSound later.
		return randomIndex;
		
	}

	/// <summary>
	/// This overload uses scale 1 and throws away the index, so a quad set up this way cannot be
	/// matched to its sound.
	/// </summary>
	public void SetupRandomPylonOnQuad(GameObject quad)
	{
		SetupRandomPylonOnQuad(quad, 1f);
	}

	public void PlayTrashSound(int trashParticleIndex)
	{
		// trashParticleIndex must be between 0 and TRASH_COUNT - 1, normally the value returned by
		// SetupRandomPylonOnQuad.
		AudioManager.Instance.PlaySound(trashSounds[trashParticleIndex]);
	}

	//GAME ATTRIBUTES

	private int  cloud1Id,cloud2Id,cloud3Id;
	/// <summary>
	/// All of these ids are 0 until InitInfo assigns them.
	/// </summary>
	private int  methaneCloud1Id,methaneCloud2Id,methaneCloud3Id;
	private int  star1Id,star2Id,star3Id;
	private int  rampOcean1Id,rampOcean2Id,rampOcean3Id,rampLandfill1Id,rampLandfill2Id,rampLandfill3Id;
	private int  machinePart1Id,machinePart2Id,machinePart3Id;
	private int  popcorn1Id,popcorn2Id,popcorn3Id;
	private int  binBrute1Id,binBrute2Id,binBrute3Id;
	private int  fishBowl1Id,fishBowl2Id,fishBowl3Id;
	private int  trashRat1Id,trashRat2Id,trashRat3Id;
	private int  burpySlurpy1Id,burpySlurpy2Id,burpySlurpy3Id;
	private int  skabbyShark1Id,skabbyShark2Id,skabbyShark3Id;
	private int  spewster1Id,spewster2Id,spewster3Id;
	private int  stickyPop1Id,stickyPop2Id,stickyPop3Id;
	private int  blowFly1Id,blowFly2Id,blowFly3Id;
	private int  trashola1Id,trashola2Id,trashola3Id;
	private int  scumGum1Id,scumGum2Id,scumGum3Id;
	private int  sourSnail1Id,sourSnail2Id,sourSnail3Id;
	private int  trashapillar1Id,trashapillar2Id,trashapillar3Id;
	private int  wastedBanana1Id,wastedBanana2Id,wastedBanana3Id;
	private int  garbageGull1Id;
	private int  shoccoli1Id,shoccoli2Id,shoccoli3Id;
	private int  sickGarlic1Id,sickGarlic2Id,sickGarlic3Id;
	/// <summary>
	/// Slots 0 to 4 hold the digits for counts 1 to 5.
	/// </summary>
	private int[] digitId = new int[5];
	private int[] trashId = new int[TRASH_COUNT];
	/// <summary>
	/// Holds the sound for each trashId entry at the same index, filled in by InitInfo.
	/// </summary>
	private AudioManager.SoundFiles[] trashSounds = new AudioManager.SoundFiles[TRASH_COUNT];

} // end GameParticleEngine
