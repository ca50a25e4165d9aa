/*
 * Drives a timed alpha ramp on a UITexture and runs a callback when it finishes. FadeOut raises
 * alpha toward 1 and FadeIn lowers it toward 0. Both record the direction in m_FadeIn and hand off
 * to TimerSetup, which stores the deadline and callback and starts the Run coroutine. Run
 * recomputes alpha each frame from the time left until the deadline, then snaps to the end value
 * and calls the callback. Starting a new fade cancels the one in progress.
 */
using System.Collections;
using UnityEngine;
using DrariLia;

namespace DrariLia
{
    /*	---------------------------------------------------------------------------------------- */
    //! フェード
    /*	---------------------------------------------------------------------------------------- */
    public class Fade:CMNBehaviour
    {
        const string        cutoff          = "_Cutoff"     ;
        const string        mainTex         = "_MainTex"    ;
        const string        maskTex         = "_MaskTex"    ;


        [DisplayName("フェードイン時間"    )] public  float       m_FadeInTime     = 0.5f                          ;
        [DisplayName("フェードアウト時間"  )] public  float       m_FadeOutTime    = 0.5f                          ;

        [DisplayName("UITexture"            )] 
        public UITexture                                                                m_Texture                       ;
        
        private bool                                                                    m_FadeIn         = true                          ;
        /// <summary>
        /// Absolute Time.time at which the current fade ends; Run measures the remaining time
        /// against it.
        /// </summary>
        private float                                                                   goalTime                        ;
        private float                                                                   m_RequestTime                   ;
        private System.Action                                                           m_Function                      ;
        private Coroutine                                                               m_Routine                       ;

        public void FadeOut(System.Action act)                                      {        FadeOut(m_FadeOutTime, act) ; }
        public void FadeOut(float requestTime, System.Action act = null)
        {
            m_FadeIn    = true          ;                  
            TimerSetup(requestTime, act);
        }

        public void FadeIn    (System.Action act)                                       {        FadeIn(m_FadeInTime, act)   ; }
        public void FadeIn    (float requestTime, System.Action act)
        {
            m_FadeIn    = false         ;   
            TimerSetup(requestTime, act);
        }       

        protected void TimerSetup(float requestTime, System.Action act)
        {
            // Only one fade runs at a time, and a stopped fade never calls its callback, because
            // m_Function is overwritten next.
            if( m_Routine != null )     { StopCoroutine(m_Routine); m_Routine = null; }
            m_Function      = act           ;
            m_RequestTime   = requestTime   ;
            goalTime        = Time.time + m_RequestTime;

            // A zero or negative duration skips the coroutine: alpha jumps to its end value and
            // the callback runs before this method returns.
            if (requestTime <= 0)
            {
                if( m_Texture != null )     { m_Texture.alpha = m_FadeIn ? 1f : 0f ; }
                if( m_Function != null )    { m_Function(); }

                return  ;
            }

            m_Routine = StartCoroutine(Run())     ;
        }

        protected IEnumerator Run()
        {
            while (goalTime > Time.time)
            {
                float           rate    = 0f                    ;
                float           diff    = goalTime - Time.time  ;
                if( m_FadeIn == true )
                {
                    // Example with a 0.5 s fade and 0.2 s left: diff is 0.2, so rising alpha is 1
                    // - 0.2/0.5 = 0.6, and falling alpha below is 0.4.
                    rate = m_RequestTime > 0 ? (1.0f - diff / m_RequestTime) : 0   ;
                    if ( m_Texture != null ) { m_Texture.alpha = rate; }
                }
                else
                {
                    rate = m_RequestTime > 0 ? (diff / m_RequestTime) : 0           ;
                    if( m_Texture != null )  { m_Texture.alpha = rate; }
                } 
                 
                yield return null   ; 
            }

            // The loop exits as soon as the deadline passes, before alpha reaches the end value,
            // so the end value is set exactly here.
            if( m_Texture != null ) { m_Texture.alpha = m_FadeIn ? 1f : 0f ; }
            if( m_Function != null ) { m_Function(); }

            yield return null   ;
        }
    }

}
