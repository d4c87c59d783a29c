/*
 * A single shared IWebRequestCreate, reached through vnufj, whose Create passes each URI to the
 * HttpRequestCreator set by rswbo.
 */
using System;
using System.Net;
using Rebex.Net;

namespace pririvia
{
    internal class dxpcq : IWebRequestCreate
    {
        private static readonly dxpcq instance;
        private HttpRequestCreator creator;

        public static dxpcq vnufj
        {
            get { return instance; }
        }

        private dxpcq()
        {
        }

        static dxpcq()
        {
            instance = new dxpcq();
        }


        WebRequest IWebRequestCreate.Create(Uri requestUri)
        {
            // Until rswbo has been called, creating a request throws instead of returning null.
            if (creator == null)
                throw new InvalidOperationException("Call HttpRequestCreator.Register first.");

            return creator.Create(requestUri);
        }


        /// <summary>
        /// Sets the creator that is used to create requests.
        /// </summary>
        internal void rswbo(HttpRequestCreator requestCreator)
        {
            // A later call replaces the creator for every following request.
            creator = requestCreator;
        }
    }
}
