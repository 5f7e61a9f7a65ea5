// Stand-in for PreviewLabs RequestParameters (web-player URL parameters): there is no page, so it answers an empty string.
using System;
using UnityEngine;

namespace PreviewLabs
{
    public class RequestParameters : MonoBehaviour
    {
        public event Action<string> OnGetParamCompleted;

        public void InitMe()
        {
            if (this.OnGetParamCompleted != null)
            {
                this.OnGetParamCompleted(string.Empty);
            }
        }
    }
}
