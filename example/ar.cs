// The AR screens' scenes: bracelet (bracelet, emozione, start_sleep, start_eat), core (and the `pass` scene its Escape loads) and winter_test.
// The Vuforia tracker is not here: its found/lost messages come from the `send` command.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each [scene] method fills one scene. The host wakes and steps components in the order they were
/// added, so objects made earlier in a method get their Start and Update calls first. The ordering
/// comments below rely on this.
/// </summary>
public static class ar_scenes {
	// the regular character's animations and the emotions, in the order bracelet indexes its voices
	static readonly string[] anims = { "AR_saluto", "AR_amici", "AR_squadra", "AR_portami", "AR_amico", "AR_magia" };
	/// <summary>
	/// Each emotion name is used three ways below: as the texture "emo_" + name, as the base of its
	/// voice clips and, for EM_pisolino and EM_spuntino, as an Animator state name. An entry must
	/// therefore match all three.
	/// </summary>
	static readonly string[] emotions = { "EM_cometichiami", "EM_giochiamo", "EM_pisolino", "EM_polarmagia", "EM_resticonme",
		"EM_spuntino", "EM_supercontento", "EM_tipetto", "EM_tivogliobene", "EM_vuoiballare" };

	[scene("bracelet")]
	static void bracelet_scene() {
		build.music();
		Camera cam = build.camera("ARCamera", new Vector3(0f, 0f, -500f), Vector3.zero);

		// the UI: the buttons come before the bracelet object, so that a button's tap is seen first
		Canvas canvas = build.canvas("canvas");
		Transform ui = canvas.transform;
		// front spans the full 1280 by 720 canvas from its centre.
		RawImage front = build.ui("front", ui, Vector2.zero, new Vector2(1280f, 720f)).AddComponent<RawImage>();
		front.texture = build.tex("front");
		Image instructions = build.image("instructions", ui);
		((RectTransform)instructions.transform).sizeDelta = new Vector2(400f, 400f);
		Text text = build.text("text", ui, "str_ar_point");
		text.gameObject.AddComponent<localized_text>();
		((RectTransform)text.transform).anchoredPosition = new Vector2(0f, -250f);
		// The three buttons share the 120 by 120 size from button(): autofoc at the centre with id
		// 1255, rec 560 right and 280 down with id 250, and back 560 left and 280 up with id 255.
		canvas_button autofoc = button("autofoc", ui, new Vector2(0f, 0f), 1255);
		Text aftext = build.text("aftext", ui, "str_ar_focus");
		aftext.gameObject.AddComponent<localized_text>();
		((RectTransform)aftext.transform).anchoredPosition = new Vector2(0f, 120f);
		canvas_button rec = button("rec_button", ui, new Vector2(560f, -280f), 250);
		// rec_text and rec_dot hang under the rec button, so they move and hide with it.
		Text rec_text = build.text("rec_text", rec.transform, "REC");
		Image rec_dot = build.image("rec_dot", rec.transform);
		canvas_button back = button("back_button", ui, new Vector2(-560f, 280f), 255);
		// the white fade over everything (fader, game_data.fade_white)
		build.fade(ui);

		// the two characters on the marker, and what plays over them
		GameObject target = character("target");
		GameObject target_emozioni = character("target_emozioni");
		// zzz and crunch are children of target_emozioni, 120 and 80 above its origin, so they
		// follow that character. The emozione object below has no parent and follows neither
		// character.
		GameObject zzz = build.obj("zzz", target_emozioni.transform, new Vector3(0f, 120f, 0f));
		zzz.AddComponent<ParticleSystem>();
		GameObject crunch = build.obj("crunch", target_emozioni.transform, new Vector3(0f, 80f, 20f));
		crunch.AddComponent<ParticleSystem>();
		GameObject emo = build.obj("emozione", null, new Vector3(0f, 150f, 0f));
		emo.AddComponent<MeshRenderer>().sharedMaterial = build.mat("emozione");
		emozione e = emo.AddComponent<emozione>();
		// textures is sized from emotions, so textures[i] belongs to emotions[i]; with ten names
		// the indices run 0 to 9.
		e.textures = new Texture[emotions.Length];
		for (int i = 0; i < emotions.Length; i++) e.textures[i] = build.tex("emo_" + emotions[i]);

		Transform ptc = build.effect("ptc_cloud");
		build.obj("cloud", ptc).AddComponent<ParticleSystem>();
		build.obj("stars", ptc).AddComponent<ParticleSystem>();

		// This AudioSource is the one bracelet receives as audio_source; the bracelet object and
		// its select child each get another one of their own.
		GameObject voice = build.obj("audio_source");
		AudioSource audio_source = voice.AddComponent<AudioSource>();

		GameObject go = build.obj("bracelet");
		go.AddComponent<input>();
		go.AddComponent<AudioSource>();
		build.obj("select", go.transform).AddComponent<AudioSource>();
		bracelet b = go.AddComponent<bracelet>();
		b.camera = cam;
		b.instructions = instructions;
		b.autofoc = autofoc.GetComponent<Image>();
		// One chained assignment points all three buttons at the bracelet object, so all three
		// report their ids there.
		autofoc.receiver = rec.receiver = back.receiver = go.transform;
		b.back_button = back.transform;
		b.rec_button = rec.transform;
		b.rec_text = rec_text;
		b.rec_dot = rec_dot;
		b.aftext = aftext;
		b.front = front;
		b.text = text;
		b.target = target;
		b.target_emozioni = target_emozioni;
		b.ptc_cloud = ptc;
		b.audio_source = audio_source;
		b.zzz = zzz.transform;
		b.crunch = crunch.transform;
		b.emozione = emo.transform;
		b.sound_select = build.clip("select");
		b.sound_crunch = build.clip("crunch");
		b.sound_snore = build.clip("snore");
		b.music = build.clip("music_bracelet");
		// clips keeps the order of its names, so voices[i] and voices_eng[i] are the two languages
		// of anims[i], and the emotion arrays pair up the same way; anims[0] gives the clips
		// AR_saluto_it and AR_saluto_en.
		b.voices = clips(anims, "_it");
		b.voices_eng = clips(anims, "_en");
		b.voices_emozioni = clips(emotions, "_it");
		b.voices_emozioni_english = clips(emotions, "_en");

		// as the emotions character's controller has them
		Animator a = target_emozioni.GetComponent<Animator>();
		// Both states hang on target_emozioni's Animator, which character() added; the other eight
		// emotions get no state behaviour.
		Host.AddStateBehaviour(a, "EM_pisolino", new start_sleep());
		Host.AddStateBehaviour(a, "EM_spuntino", new start_eat());
	}

	[scene("core")]
	static void core_scene() {
		Canvas canvas = build.canvas("canvas");
		Image instructions = build.image("instructions", canvas.transform);
		((RectTransform)instructions.transform).sizeDelta = new Vector2(400f, 400f);
		Text text = build.text("text", canvas.transform, "str_ar_point");
		text.gameObject.AddComponent<localized_text>();
		((RectTransform)text.transform).anchoredPosition = new Vector2(0f, -250f);

		Transform boom = build.effect("boom");

		core c = build.obj("core").AddComponent<core>();
		c.instructions = instructions;
		c.text = text;
		c.boom = boom;
		c.elements = new GameObject[2];
		for (int i = 0; i < c.elements.Length; i++) {
			// With two elements, x = i * 100 - 50 puts element_0 at -50 and element_1 at 50, 100
			// apart around the origin, and each gets the material named after it.
			c.elements[i] = build.obj("element_" + i, null, new Vector3(i * 100f - 50f, 0f, 0f));
			c.elements[i].AddComponent<MeshRenderer>().sharedMaterial = build.mat("element_" + i);
			c.elements[i].AddComponent<core_element>();
		}
	}

	// core's Escape loads it; nothing says what it holds
	[scene("pass")]
	static void pass_scene() { }

	[scene("winter_test")]
	static void winter_test_scene() {
		GameObject target = build.obj("target");
		target.AddComponent<Animator>().Play("AR_idle");	// the controller's entry state
		GameObject go = build.obj("winter_test");
		go.AddComponent<AudioSource>();
		winter_test w = go.AddComponent<winter_test>();
		w.target = target.transform;
		// winter_test gets only the Italian emotion voices: ten clips in the order of emotions.
		w.voices_emozioni = clips(emotions, "_it");
	}

	// an Image that sends button_click [id, 0, 0, 0] to its receiver when touched
	static canvas_button button(string name, Transform parent, Vector2 pos, int id) {
		// Unlike runner_scene.button, this adds an Image and takes no data or receiver argument.
		// Callers set receiver themselves, as the bracelet scene does.
		GameObject go = build.ui(name, parent, pos, new Vector2(120f, 120f));
		go.AddComponent<Image>();
		go.AddComponent<input>();
		canvas_button cb = go.AddComponent<canvas_button>();
		cb.working = true;
		cb.function_id = id;
		return cb;
	}

	/// <summary>
	/// A character is an empty object with only an Animator and a HeadLookController, and no
	/// renderer. The bracelet scene hangs its effects and state behaviours on it.
	/// </summary>
	static GameObject character(string name) {
		GameObject go = build.obj(name);
		go.AddComponent<Animator>();
		go.AddComponent<HeadLookController>();
		return go;
	}

	static AudioClip[] clips(string[] names, string suffix) {
		AudioClip[] c = new AudioClip[names.Length];
		// Each clip is loaded as names[i] + suffix, so an empty names array gives an empty clip
		// array.
		for (int i = 0; i < names.Length; i++) c[i] = build.clip(names[i] + suffix);
		return c;
	}
}
