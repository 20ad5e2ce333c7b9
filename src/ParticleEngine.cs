/*
 * Pools a fixed number of textured quad particles under this engine and animates them through
 * per-particle effect slots. Callers register sheet regions with AddParticleInfo or
 * AddParticleInfoUV, then create a particle with CreateParticle. They attach effects with
 * AddParticleEffect and set each one up with an Init*Effect function on GetParticle's result.
 * Particle, info and effect ids are all 1-based, and 0 means none or failure. Each Update returns
 * particles destroyed since the last call to the free stack, ages every particle, runs its effect
 * ticks, then calls the Tick hook.
 */
using UnityEngine;

public class ParticleEngine : MonoBehaviour {

/// <summary>
/// One effect slot of a particle: the tick the particle calls each frame with its progress, plus
/// values indexed by the VAR_ constants.
/// </summary>
public class EffectData {

	public delegate void TickDelegate(Particle p, EffectData data, float t);
	public ParticleEffect effect;
	public TickDelegate tick;
	/// <summary>
	/// The float array fits the six values the translate effect stores; each effect uses indices
	/// from zero.
	/// </summary>
	public float[] valueFloat = new float[EFFECT_DATA_FLOAT_COUNT];
	public int[] valueInt = new int[EFFECT_DATA_INT_COUNT];

	public void Init(ParticleEffect effect) {
		this.effect = effect;

		// Clearing the tick keeps a reused slot from running the previous life's effect; the slot
		// does nothing until an Init*Effect call sets a new tick.
		tick = null;
	}
}

/// <summary>
/// One pooled particle. The objects and mesh built by InitByEngine last as long as the engine,
/// while Init and CreateParticle reset the per-life state.
/// </summary>
public class Particle {

	public GameObject container;
	public GameObject wrapper;
	public GameObject quad;

	public int infoId;

	public float lifeTime;
	/// <summary>
	/// Seconds of life left, counting down from lifeTime.
	/// </summary>
	float lifeCtr;
	/// <summary>
	/// Progress passed to effect ticks, from 0 at birth toward 1 at lifeTime; it can pass 1 on the
	/// last aging frame.
	/// </summary>
	float lifeT;

	float	lifeIntro;

	int effectCount;
	public EffectData[] effectData;

	float uniformScale;

	bool shouldShift;

	Component quadComponent;

	/// <summary>
	/// stackAvail is this entry of the engine's free stack and holds a free particle's array index;
	/// stackIndex is this particle's own index and never changes after InitParticles.
	/// </summary>
	public int stackAvail;
	public int stackIndex;
	public bool active;
	/// <summary>
	/// Set by Destroy and cleared when ProcessDestroyedParticles pushes the slot back on the free
	/// stack.
	/// </summary>
	public bool destroy;

	public void InitByEngine(ParticleEngine engine) {
		effectData = new EffectData[EFFECT_COUNT_PER_PARTICLE];
		for(int i = 0; i < effectData.Length; ++i) {
			effectData[i] = new EffectData();
		}

		// quad
		Mesh quadMesh = new Mesh();
		// A unit quad centred on the origin, with v = 0 on the top vertices and normals facing -Z.
		Vector3[] vertices = {
			new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0),
			new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0)
		};
		Vector2[] uv = {
			new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)
		};
		Vector3[] normals = {
			new Vector3(0,0,-1), new Vector3(0,0,-1), new Vector3(0,0,-1), new Vector3(0,0,-1)
		};

		int[] triangles = {0,1,2, 2,1,3 };

		quadMesh.vertices = vertices;
		quadMesh.uv = uv;
		quadMesh.triangles = triangles;
		quadMesh.normals = normals;

		// ShiftAllParticles moves the container, the caller's placement and effects set the
		// wrapper, and the quad carries aspect and uniform scale, so each kind of change has its
		// own transform.
		container = new GameObject();
		container.name = "c";
		container.transform.parent = engine.gameObject.transform;
		wrapper = new GameObject(); wrapper.name = "w"; wrapper.transform.parent = container.transform;
		quad = new GameObject();
		quad.AddComponent(typeof(MeshFilter));
		quad.AddComponent(typeof(MeshRenderer));
		MeshFilter mf = quad.GetComponent<MeshFilter>();
		mf.mesh = quadMesh;
		quad.name = "q";
		quad.renderer.enabled = false;
		quad.transform.parent = wrapper.transform;

		shouldShift = true;
	}

	public void Init(float lifeTime, float lifeIntro) {
		SetLifeTime(lifeTime);
		SetLifeIntro(lifeIntro);
		// Resetting the count drops the previous life's effects; AddEffect reinitialises slots as
		// they are reused.
		effectCount = 0;
		shouldShift = true;

		UninstallComponentFromQuad();
	}

	public void Init(float lifeTime) {
		Init(lifeTime, 0);
	}

	public float UniformScale {
		get { return uniformScale; }
		set { uniformScale = value; } 
	}

	public bool ShouldShift {
		get { return shouldShift; }
		set { shouldShift = value; }
	}

	public void SetLifeTime(float time) {
		// A non-positive lifetime becomes 0.1 seconds, which also keeps the lifeT division in
		// Update away from zero.
		lifeTime = time <= 0 ? 0.1f : time;
		lifeCtr = lifeTime;
		lifeT = 0;
	}

	public void SetLifeIntro(float intro) {
		// Negative delays count as none. A positive delay hides the quad, so calling this after
		// CreateParticle hides a visible particle until Update shows it when the delay ends.
		lifeIntro = intro <= 0 ? 0 : intro;

		if(lifeIntro > 0) {
			quad.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Returns the count after taking a slot as a 1-based effect id: the first effect gets 1, and a
	/// fifth gets 0 because all four slots are used.
	/// </summary>
	public int AddEffect(ParticleEffect effect) {
		if(effectCount < EFFECT_COUNT_PER_PARTICLE) {
			EffectData d = effectData[effectCount++];
			d.Init(effect);
			return effectCount;
		}
		return 0;
	}

	public EffectData GetEffectData(int effectId){ 
		// Id 0 and ids past the slot count give null, which turns every Init*Effect call for a
		// failed AddEffect into a no-op.
		if(effectId == 0 || effectId > EFFECT_COUNT_PER_PARTICLE) return null;
		return effectData[effectId - 1];
	}

	public void Update() {
		// A free or destroyed particle stays as Destroy left it.
		if(!active) return;

		float LifeTimer = Time.deltaTime;

		// During the intro delay the particle is hidden and ticks no effects. Any overshoot is
		// carried forward, for example an intro at 0.01 with dt 0.03 ends at -0.02 and leaves 0.02
		// to age the particle.
		if( lifeIntro > 0 ) {
			lifeIntro -= Time.deltaTime;
			if(lifeIntro <= 0) {
				LifeTimer = -lifeIntro;
				quad.renderer.enabled = true;
			}else{
				return;
			}
		}

		// The check comes before aging, so a counter that reached zero last frame destroys the
		// particle now. The final tick could see lifeT above 1: with lifeTime 1, lifeCtr 0.01 and
		// dt 0.03, lifeCtr becomes -0.02 and lifeT 1.02. Mathf.Lerp clamps that to the end values.
		if(lifeCtr <= 0) {
			Destroy();
		} 
		else if(LifeTimer > 0) {
			lifeCtr -= LifeTimer;
			lifeT = (lifeTime - lifeCtr)/lifeTime;

			// Effects tick in the order they were added, so when two write the same wrapper
			// property the later one wins.
			for(int i = 0; i < effectCount; ++i) {
				EffectData d = effectData[i];
				if(d.tick != null) {
					d.tick(this, d, lifeT);
				}
			}
		}
	}

	/// <summary>
	/// Only an active particle is freed, so repeated calls, or DestroyAllParticles on free slots,
	/// never queue a slot twice.
	/// </summary>
	public void Destroy() {
		if(active) {
			UninstallComponentFromQuad();
			quad.renderer.enabled = false;
			destroy = true;
			active = false;
		}
	}

	/// <summary>
	/// Writes this particle's own mesh uv to the info's sheet region, or the whole texture when
	/// info is null.
	/// </summary>
	public void SetupQuad(ParticleInfo info) {
		MeshFilter mf = quad.GetComponent<MeshFilter>();
		if(info != null) {
			mf.mesh.uv = new Vector2 [] { new Vector2(info.u1, info.v1), new Vector2(info.u2, info.v1), new Vector2(info.u1, info.v2), new Vector2(info.u2, info.v2) };
		}else {
			mf.mesh.uv = new Vector2 [] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		}
	}
		
	/// <summary>
	/// At most one added component is tracked: the previous one is removed first, and Init removes
	/// it when the slot is reused.
	/// </summary>
	public Component InstallComponentOnQuad(System.Type componentType) {
		UninstallComponentFromQuad();
		quadComponent = quad.AddComponent(componentType);
		quadComponent.transform.parent = wrapper.transform;
		return quadComponent;
	}

	public void UninstallComponentFromQuad() {
		if(quadComponent != null) {
			Object.Destroy(quadComponent);
			quadComponent = null;
		}
	}
}

public class ParticleInfo {
	public float u1;
	public float v1;
	public float u2;
	public float v2;

	public float aspectRatio;// w/h ratio

	public void InitAspectRatio(float textureAspectRatio) {
		float w = u2 - u1;
		float h = v2 - v1;
		// Width over height in texels: on a 512 by 512 sheet, a region from u 0 to 0.25 and v 0 to
		// 0.125 gives 0.25 times 1 over 0.125, which is 2.
		aspectRatio = w * textureAspectRatio / h;
	}
}


public enum ParticleEffect : byte {
	Fade,
	Scale,
	Rotate,
	Translate
}

public const int EFFECT_DATA_FLOAT_COUNT = 6;
public const int EFFECT_DATA_INT_COUNT = 2;
public const int EFFECT_COUNT_PER_PARTICLE = 4;

/// <summary>
/// Indices into EffectData.valueFloat, one group per effect; the groups overlap because each slot
/// holds a single effect.
/// </summary>
public const int VAR_FADE_START_ALPHA = 0;
public const int VAR_FADE_END_ALPHA = 1;

public const int VAR_SCALE_START_SCALE = 0;
public const int VAR_SCALE_END_SCALE = 1;

public const int VAR_ROTATE_START_ANGLE = 0;
public const int VAR_ROTATE_END_ANGLE = 1;

public const int VAR_TRANSLATE_X0 = 0;
public const int VAR_TRANSLATE_Y0 = 1;
public const int VAR_TRANSLATE_Z0 = 2;
public const int VAR_TRANSLATE_X  = 3;
public const int VAR_TRANSLATE_Y  = 4;
public const int VAR_TRANSLATE_Z  = 5;

/// <summary>
/// Every gravity tick rewrites the two speeds, so they hold the current velocity rather than the
/// starting one.
/// </summary>
public const int VAR_GRAVITY_BASED_SPEED_X = 0;
public const int VAR_GRAVITY_BASED_SPEED_Y = 1;
public const int VAR_GRAVITY_BASED_GRAVITY_Y = 2;
public const int VAR_GRAVITY_BASED_GROUND_Y = 3;

	/// <summary>
	/// Every particle gets this material at creation; AddParticleInfo uses its main texture's size
	/// to turn pixels into UVs.
	/// </summary>
	public Material particleSheet;

	Particle[] particles;
	ParticleInfo[] particleInfo;

	int particleInfoCount;

	public int maxParticles = 128;
	public int maxParticleInfo = 32;

	/// <summary>
	/// Number of free particles; stackAvail entries 0 to particleStackTop - 1 name them.
	/// </summary>
	int particleStackTop;

	public Vector3 globalParticleScale = Vector3.one;

	public int particleSheetOriginalW = 512;
	public int particleSheetOriginalH = 512;

public void Start() {
	Init(maxParticles, maxParticleInfo);
}

public void Init(int maxParticles, int maxParticleInfo) {
	InitParticles(maxParticles);
	InitParticleInfo(maxParticleInfo);
}

public void InitParticles(int maxParticles) {
	this.maxParticles = maxParticles;
	particles = new Particle[maxParticles];
	for(int i = 0; i < maxParticles; ++i) {
		Particle p = particles[i] = new Particle();
		p.InitByEngine(this);

		// Every particle starts free, with stack entry i naming particle i.
		p.stackAvail = i;
		p.stackIndex = i;
		p.active = false;
		p.destroy = false;
	}

	particleStackTop = maxParticles;
}

public void InitParticleInfo(int maxParticleInfo) {
	this.maxParticleInfo = maxParticleInfo;
	particleInfo = new ParticleInfo[maxParticleInfo];
	particleInfoCount = 0;
	for(int i = 0; i < maxParticleInfo; ++i) {
		particleInfo[i] = new ParticleInfo();
	}

	// InitInfo is a hook called once the info table is allocated and empty, so an override can
	// register sheet regions; the base does nothing.
	InitInfo();
}

public virtual void InitInfo() {

}

/// <summary>
/// Divides pixel corners by the sheet size and returns the 1-based info id, or 0 when the table is
/// full. On a 512 by 512 sheet, (0, 0, 128, 64) gives u2 0.25, v2 0.125 and aspect ratio 2.
/// </summary>
public int AddParticleInfo(int x1, int y1, int x2, int y2) {
	if(particleInfoCount < maxParticleInfo) {
		ParticleInfo info = particleInfo[particleInfoCount++];
		float texW = particleSheet.mainTexture.width;
		float texH = particleSheet.mainTexture.height;
		info.u1 = x1/texW;
		info.u2 = x2/texW;
		info.v1 = y1/texH;
		info.v2 = y2/texH;
		info.InitAspectRatio(texW/texH);
		return particleInfoCount;
	}
	return 0;
}

/// <summary>
/// Takes UVs directly; the sheet size is still read for the aspect ratio.
/// </summary>
public int AddParticleInfoUV(float u1, float v1, float u2, float v2) {
	if(particleInfoCount < maxParticleInfo) {
		ParticleInfo info = particleInfo[particleInfoCount++];
		float texW = particleSheet.mainTexture.width;
		float texH = particleSheet.mainTexture.height;
		info.u1 = u1;
		info.v1 = v1;
		info.u2 = u2;
		info.v2 = v2;
		info.InitAspectRatio(texW/texH);
		return particleInfoCount;
	}
	return 0;
}

public void SetGlobalParticleScale(Vector3 scale) {
	// Rescales only active particles, and only on change; later particles take the global scale in
	// CreateParticle.
	if(globalParticleScale != scale) {
		globalParticleScale = scale;
		UpdateParticleAllScales();
	}
}

public void SetParticleUniformScale(int particleId, float scale) {
	Particle p = GetParticle(particleId);
	p.UniformScale = scale;
	UpdateParticleScale(p);
}

public void SetParticleLifeIntro(int particleId, float lifeIntro) {
	Particle p = GetParticle(particleId);
	p.SetLifeIntro(lifeIntro);
}

public void UpdateParticleAllScales() {
	foreach(Particle p in particles) {
		if(p.active) {
			UpdateParticleScale(p);
		}
	}
}

/// <summary>
/// The quad's x is widened by the region's aspect ratio and the whole vector is multiplied by the
/// uniform scale. Aspect 2, global (1, 1, 1) and uniform 0.5 give (1, 0.5, 0.5). Info id 0 uses
/// aspect 1.
/// </summary>
public void UpdateParticleScale(Particle p) {
	ParticleInfo info = GetParticleInfo(p.infoId);
	float aspectRatio = info == null ? 1 : info.aspectRatio;
	p.quad.transform.localScale = new Vector3(aspectRatio * globalParticleScale.x, globalParticleScale.y, globalParticleScale.z) * p.UniformScale;
}

public int CreateParticle(int infoId, float lifeTime, Vector3 position, Quaternion rotation, Vector3 scale, float lifeIntro) {
	// Pops the free stack: the top entry's stackAvail names the slot to use. On a fresh pool of
	// 128, the first call takes entry 127, which names particle 127, and returns id 128.
	if(particleStackTop > 0) {
			int pStackTemp = -- particleStackTop;
		int curAvail = particles[pStackTemp].stackAvail;
		Particle p = particles[curAvail];

		ParticleInfo info = GetParticleInfo(infoId);

		// Init clears the previous life's effects, intro and component before the new values are
		// applied.
		p.Init(lifeTime, lifeIntro);
		p.infoId = infoId;
		// The sheet material is assigned for every new particle. Reading renderer.material
		// afterwards in Unity gives the renderer its own material instance, which is then given
		// the unlit shader; the instance the slot's last particle made is destroyed first.
		Object.Destroy(p.quad.renderer.material);
		p.quad.renderer.material = particleSheet;
		p.quad.renderer.material.shader = Shader.Find("Unlit/UnlitAlphaDiffuse");
		// Resetting the uniform scale before UpdateParticleScale keeps the previous life's scale
		// from being reapplied.
		p.UniformScale = 1f;

		p.quad.transform.localPosition = Vector3.zero;
		p.quad.transform.localRotation = Quaternion.identity;
		p.quad.transform.localScale = Vector3.one;
		UpdateParticleScale(p);

		p.SetupQuad(info);

		// Resetting the container undoes offsets ShiftAllParticles gave this slot's previous
		// particle.
		p.container.transform.localPosition = Vector3.zero;
		p.container.transform.localRotation = Quaternion.identity;
		p.container.transform.localScale = Vector3.one;	// reset

		// The caller's placement goes on the wrapper, relative to this engine's object.
		p.wrapper.transform.localPosition = position;
		p.wrapper.transform.localRotation = rotation;
		p.wrapper.transform.localScale = scale;

		// A particle with an intro delay stays hidden until the delay ends.
		p.quad.renderer.enabled = lifeIntro <= 0;
		p.active = true;

		return curAvail + 1;
	}

	return 0;
}

public int CreateParticle(int infoId, float lifeTime) {
	return CreateParticle(infoId, lifeTime, Vector3.zero, Quaternion.identity, Vector3.one, 0);
}

public int CreateParticle(int infoId, float lifeTime, Vector3 position) {
	return CreateParticle(infoId, lifeTime, position, Quaternion.identity, Vector3.one, 0);
}

public int CreateParticle(int infoId, float lifeTime, Vector3 position, Quaternion rotation) {
	return CreateParticle(infoId, lifeTime, position, rotation, Vector3.one, 0);
}

public int CreateParticle(int infoId, float lifeTime,Vector3 position, Vector3 scale) {
	return CreateParticle(infoId, lifeTime, position, Quaternion.identity, scale, 0);
}

public ParticleInfo GetParticleInfo(int infoId) {
	return infoId == 0 ? null : particleInfo[infoId - 1];
}

public Particle GetParticle(int particleId) {
	// There is no range check here, so particleId must be a non-zero id from CreateParticle.
	return particles[particleId - 1];
}

/// <summary>
/// Effects write the wrapper and this writes the container, so shifted particles keep their effect
/// motion. Particles with ShouldShift false stay in place.
/// </summary>
public void ShiftAllParticles(Vector3 offset) {
	foreach(Particle p in particles) {
		if(p.active && p.ShouldShift) {
			p.container.transform.localPosition += offset;
		}
	}
}

/// <summary>
/// Freed slots become reusable at the start of the next Update.
/// </summary>
public void DestroyAllParticles() {
	foreach(Particle p in particles) {
		p.Destroy();
	}
}

/// <summary>
/// Pushes each destroyed particle's own index back on the free stack. With 126 free, destroying
/// index 5 stores 5 in entry 126 and raises the count to 127, so the next CreateParticle reuses
/// index 5 and returns id 6.
/// </summary>
public void ProcessDestroyedParticles() {
	foreach(Particle p in particles) {
		if(p.destroy) {
			p.destroy = false; 	// should be the first step!!!
			int stackIndex = particleStackTop++;
			particles[stackIndex].stackAvail = p.stackIndex;
		}
	}
}

public void Update() {
	// Reclaiming only here means a slot freed by Destroy is never handed out again before the next
	// Update.
	ProcessDestroyedParticles();

	foreach(Particle p in particles) {
		p.Update();
	}

	// Tick is a hook run after all particles have updated; the base does nothing.
	Tick();
}

public virtual void Tick() {

}

/// <summary>
/// Unlike GetParticle, this checks the id range; it returns AddEffect's id or 0.
/// </summary>
public int AddParticleEffect(int particleId, ParticleEffect effect) {
	if(particleId == 0 || particleId > maxParticles) return 0;
	Particle p = particles[particleId - 1];
	return p.AddEffect(effect);
}

// effect ticks
public static void InitFadeEffect(Particle particle, int effectId, float startAlpha, float endAlpha) {
	// Each Init*Effect stores its tick and values only when effectId names a slot, so an id of 0
	// from a failed AddParticleEffect is ignored.
	EffectData effect = particle.GetEffectData(effectId);
	if(effect != null) {
		effect.tick = TickFadeEffect;
		effect.valueFloat[VAR_FADE_START_ALPHA] = startAlpha;
		effect.valueFloat[VAR_FADE_END_ALPHA] = endAlpha;
	}
}

public static void InitScaleEffect(Particle particle, int effectId, float startScale, float endScale) {
	EffectData effect = particle.GetEffectData(effectId);
	if(effect != null) {
		effect.tick = TickScaleEffect;
		effect.valueFloat[VAR_SCALE_START_SCALE] = startScale;
		effect.valueFloat[VAR_SCALE_END_SCALE] = endScale;
	}
}

public static void InitRotateEffect(Particle particle, int effectId, float startAngle, float endAngle) {
	EffectData effect = particle.GetEffectData(effectId);
	if(effect != null) {
		effect.tick = TickRotateEffect;
		effect.valueFloat[VAR_ROTATE_START_ANGLE] = startAngle;
		effect.valueFloat[VAR_ROTATE_END_ANGLE] = endAngle;
	}
}
	
/// <summary>
/// The start is read from the wrapper now, so call this after CreateParticle has placed the
/// particle; x, y and z are the end position, not an offset.
/// </summary>
public static void InitTranslateEffect(Particle particle, int effectId, float x, float y, float z) {
	EffectData effect = particle.GetEffectData(effectId);
	if(effect != null) {
		effect.tick = TickTranslateEffect;
		effect.valueFloat[VAR_TRANSLATE_X0] = particle.wrapper.transform.localPosition.x;
		effect.valueFloat[VAR_TRANSLATE_Y0] = particle.wrapper.transform.localPosition.y;
		effect.valueFloat[VAR_TRANSLATE_Z0] = particle.wrapper.transform.localPosition.z;
		effect.valueFloat[VAR_TRANSLATE_X] = x;
		effect.valueFloat[VAR_TRANSLATE_Y] = y;
		effect.valueFloat[VAR_TRANSLATE_Z] = z;
	}
}

public static void InitGravityBasedEffect(Particle particle, int effectId, float speedX, float speedY, float gravityY, float groundY) {
	EffectData effect = particle.GetEffectData(effectId);
	if(effect != null) {
		effect.tick = TickGravityBasedEffect;
		effect.valueFloat[VAR_GRAVITY_BASED_SPEED_X] = speedX;
		effect.valueFloat[VAR_GRAVITY_BASED_SPEED_Y] = speedY;
		effect.valueFloat[VAR_GRAVITY_BASED_GRAVITY_Y] = gravityY;
		effect.valueFloat[VAR_GRAVITY_BASED_GROUND_Y] = groundY;
	}
}

/// <summary>
/// The alpha runs from the stored start alpha to the end alpha over the lifetime.
/// </summary>
public static void TickFadeEffect(Particle particle, EffectData data, float t) {
	// RGB is set to white on every tick, so only alpha varies.
	particle.quad.renderer.material.color = new Color(1,1,1,Mathf.Lerp(data.valueFloat[VAR_FADE_START_ALPHA], data.valueFloat[VAR_FADE_END_ALPHA], t));
}

public static void TickScaleEffect(Particle particle, EffectData data, float t) {
	float scale = Mathf.Lerp(data.valueFloat[VAR_SCALE_START_SCALE], data.valueFloat[VAR_SCALE_END_SCALE], t);
	// The z scale stays 1, and the scale passed to CreateParticle is overwritten.
	particle.wrapper.transform.localScale = new Vector3(scale, scale, 1);
}

public static void TickRotateEffect(Particle particle, EffectData data, float t) {
	float rot = Mathf.Lerp(data.valueFloat[VAR_ROTATE_START_ANGLE], data.valueFloat[VAR_ROTATE_END_ANGLE], t);
	// The rotation is about z only and replaces the one passed to CreateParticle.
	particle.wrapper.transform.localRotation = Quaternion.Euler(new Vector3(0,0,rot));
}

public static void TickTranslateEffect(Particle particle, EffectData data, float t) {
	float x = Mathf.Lerp(data.valueFloat[VAR_TRANSLATE_X0], data.valueFloat[VAR_TRANSLATE_X], t);
	float y = Mathf.Lerp(data.valueFloat[VAR_TRANSLATE_Y0], data.valueFloat[VAR_TRANSLATE_Y], t);
	float z = Mathf.Lerp(data.valueFloat[VAR_TRANSLATE_Z0], data.valueFloat[VAR_TRANSLATE_Z], t);
	particle.wrapper.transform.localPosition = new Vector3(x, y, z);
}

public static void TickGravityBasedEffect(Particle particle, EffectData data, float t) {
	// This uses the frame's delta rather than t, so motion is integrated and the changed speeds
	// carry into the next frame.
	data.valueFloat[VAR_GRAVITY_BASED_SPEED_Y] += data.valueFloat[VAR_GRAVITY_BASED_GRAVITY_Y] * Time.deltaTime;

	Vector3 p = particle.wrapper.transform.localPosition;
	p.x += data.valueFloat[VAR_GRAVITY_BASED_SPEED_X] * Time.deltaTime;
	p.y += data.valueFloat[VAR_GRAVITY_BASED_SPEED_Y] * Time.deltaTime;

	// A bounce needs both contact and downward motion. Speed y reverses at two thirds and speed x
	// drops to two thirds, so -6 and 3 become 4 and 2.
	if(p.y <= data.valueFloat[VAR_GRAVITY_BASED_GROUND_Y] && data.valueFloat[VAR_GRAVITY_BASED_SPEED_Y] < 0) {
		p.y = data.valueFloat[VAR_GRAVITY_BASED_GROUND_Y];
		data.valueFloat[VAR_GRAVITY_BASED_SPEED_Y] = -data.valueFloat[VAR_GRAVITY_BASED_SPEED_Y] * 2/3;
		data.valueFloat[VAR_GRAVITY_BASED_SPEED_X] = data.valueFloat[VAR_GRAVITY_BASED_SPEED_X] * 2/3;
	}

	particle.wrapper.transform.localPosition = p;
}
}
