/*
 * Builds the two search view models once and hands them out by type. Creating Instance runs the
 * constructor, which builds an EntryViewModel over an AutoKeywordCollection and a
 * SearchResultViewModel. Resolve looks these objects up by exact type, and Dispose disposes both.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Tizen.TV.Service.CommonSearch
{
    public class TinyIoCContainers
    {
        /// <summary>
        /// Created by the static initializer, so the view models are built when the type
        /// initializes.
        /// </summary>
        public static readonly TinyIoCContainers Instance = new TinyIoCContainers();

        private readonly Dictionary<Type, object> dictionary = new Dictionary<Type, object>();
        public TinyIoCContainers()
        {
            SearchLogger.Log("start IOC register");
            
            // autoKeyword Function
            var entryviewmodel = new EntryViewModel(new AutoKeywordCollection());
            dictionary.Add(typeof(EntryViewModel), entryviewmodel);

            // domain Function
            DomainCollection domainCollection = new DomainCollection();
            // One DomainCollection goes to both the view model and CategoryCollections, so they
            // share the same domain data.
            SearchResultViewModel searchRVM = new SearchResultViewModel(new SearchResultCollection(), domainCollection, new CategoryCollections(domainCollection));
            dictionary.Add(typeof(SearchResultViewModel), searchRVM);

            SearchLogger.Log("end IOC register");
        }

        public object Resolve<TService>() where TService : class
        {
            SearchLogger.Log("start, type is : " + typeof(TService));
            object retVal = null;

            // Matches only the exact registered type, so a base class or interface returns null.
            // Callers must cast the returned object.
            if (dictionary.ContainsKey(typeof(TService)))
            {
                retVal = dictionary[typeof(TService)];
            }
            else
            {
                SearchLogger.Log("did not register this type");
            }
            
            SearchLogger.Log("end");
            return retVal;
        }

        public void Dispose()
        {
            SearchLogger.Log("start");

            // The dictionary entries stay after disposal, so Resolve keeps returning these
            // objects.
            if (dictionary.ContainsKey(typeof(EntryViewModel)))
            {
                (dictionary[typeof(EntryViewModel)] as EntryViewModel)?.Dispose();
            }

            if (dictionary.ContainsKey(typeof(SearchResultViewModel)))
            {
                (dictionary[typeof(SearchResultViewModel)] as SearchResultViewModel)?.Dispose();
            }

            SearchLogger.Log("end");
        }
    }
}
