/*
 * Holds constant title and product name strings for the application.
 */
using System;

namespace Quaneno.QSpeech.Core
{
    public static class ApplicationInfo
    {
        public const String Title = "Q-Speech";
        public const String Product = "Q-Speech";

    }
}
