/*
 * Blends the time scales of a track's clips by their weights into MCTime.BulletTimeScale. Any
 * leftover weight is filled with Time.timeScale as it was when the graph started, and that value
 * is restored when the graph stops.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimeDilationMixerBehaviour : PlayableBehaviour
{
    private float m_OldTimeScale = 1;

    public override void OnGraphStart(Playable playable)
    {
        // fetch the old time scale, for use when we have no timeline in control
        m_OldTimeScale = Time.timeScale;
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        int inputCount = playable.GetInputCount ();

        float blendedTimeScale = 0;
        float totalWeight = 0f;
        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            totalWeight += inputWeight;
            ScriptPlayable<TimeDilationBehaviour> inputPlayable = (ScriptPlayable<TimeDilationBehaviour>)playable.GetInput(i);
            TimeDilationBehaviour input = inputPlayable.GetBehaviour ();
            blendedTimeScale += inputWeight*input.timeScale;
        }
        // Example: one clip at weight 0.5 with timeScale 0.2 and an old scale of 1 gives 0.1 + 1 ×
        // 0.5 = 0.6. With no weighted inputs, the result is just the old scale.
        MCTime.BulletTimeScale = blendedTimeScale + m_OldTimeScale * (1 - totalWeight);
    }

    public override void OnGraphStop(Playable playable)
    {
        MCTime.BulletTimeScale = m_OldTimeScale;
    }
}
