/*
 * Holds share settings in an asset loaded from Resources at Data/ShareData and builds share
 * captions from them. Every generated caption gets the store URL for the running platform: Google
 * on Android and the desktop editors, Apple on iPhone. Any other platform raises an exception.
 * Recipe captions format the recipe name into the stored headline and subject templates and take
 * their body from the recipe. Puzzle captions copy the stored text as is.
 */
using ObroVik.PSDKSupport;
using ObroVik.WordSandwich.Data;
using System;
using UnityEngine;

namespace ObroVik.ScriptableData
{
    public class ShareData : ScriptableObject
    {
        public string GoogleURL;
        public string AppleURL;
        
        public ShareCaption PuzzleCaption;
        public ShareCaption RecipeCaption;
        
        public static ShareData Load()
        {
            return Resources.Load<ShareData>("Data/ShareData");
        }
		
        public string GetApplicationURL()
        {
            var platform = Application.platform;
			
            switch (platform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.Android:
                case RuntimePlatform.OSXEditor:
                    return GoogleURL;
                case RuntimePlatform.IPhonePlayer:
                    return AppleURL;
                default:
                    throw new NotImplementedException("platform not supported for sharing data::" + platform);
            }
        }
        
        public ShareCaption GenerateRecipeCaption(Recipe recipe)
        {
            // The templates take the name as {0}, so "Try {0}!" with a recipe named Soup gives
            // "Try Soup!".
            return new ShareCaption
            {
                Headline = string.Format(RecipeCaption.Headline, recipe.Name),
                Subject = string.Format(RecipeCaption.Subject, recipe.Name),
                Body = recipe.GenerateBody(),
                URL = GetApplicationURL()
            };
        }
        
        public ShareCaption GeneratePuzzleCaption()
        {
            return new ShareCaption
            {
                Headline = PuzzleCaption.Headline,
                Subject = PuzzleCaption.Subject,
                Body = PuzzleCaption.Body,
                URL = GetApplicationURL()
            };
        }
    }
}
