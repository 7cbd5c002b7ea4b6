// Stand-in for the Post Processing Stack v2 (nothing is rendered here): volumes, profiles and effect switches keep their values.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
	public class PostProcessLayer : MonoBehaviour { }

	public class PostProcessVolume : MonoBehaviour
	{
		PostProcessProfile _profile;

		public PostProcessProfile profile { get => _profile ??= new PostProcessProfile(); set => _profile = value; }
	}

	// The stand-in's profile holds every effect: one is added the first time it is asked for.
	public class PostProcessProfile
	{
		readonly List<PostProcessEffectSettings> settings = new();

		public T GetSetting<T>() where T : PostProcessEffectSettings, new()
		{
			var setting = settings.Find(o => o is T) as T;
			if (setting == null) settings.Add(setting = new T());
			return setting;
		}
	}

	public abstract class PostProcessEffectSettings
	{
		public BoolParameter enabled = new BoolParameter { value = true };
	}

	public class ParameterOverride<T>
	{
		public T value;
	}

	public sealed class BoolParameter : ParameterOverride<bool> { }

	public sealed class ChromaticAberration : PostProcessEffectSettings { }

	public sealed class AmbientOcclusion : PostProcessEffectSettings { }
}
