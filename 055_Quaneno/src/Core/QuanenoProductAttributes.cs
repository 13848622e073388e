using System;

namespace Quaneno.Core
{
    /// <summary>
    /// The product name shown in titles, the About dialog and update requests.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class QuanenoProductNameAttribute : Attribute
    {
        public QuanenoProductNameAttribute(string productName, string productShortName = null)
        {
            ProductName = productName;
            ProductShortName = productShortName ?? productName;
        }

        public string ProductName { get; }

        /// <summary>
        /// The short name shown in window titles; it may hold a {0} for the chip series. Without
        /// one given, the product name.
        /// </summary>
        public string ProductShortName { get; }
    }

    /// <summary>
    /// The product version, given as its four text parts (major, minor, build, revision).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class QuanenoProductVersionAttribute : Attribute
    {
        public QuanenoProductVersionAttribute(string major, string minor, string build, string revision)
        {
            Version = new ProductVersion(major, minor, build, revision);
        }

        public ProductVersion Version { get; }
    }

    /// <summary>
    /// The copyright years and holder, e.g. "2011-2024" and "Quaneno".
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class QuanenoCopyrightAttribute : Attribute
    {
        public QuanenoCopyrightAttribute(string yearString, string company = "Quaneno")
        {
            YearString = yearString;
            Company = company;
        }

        public string YearString { get; }

        public string Company { get; }

        public override string ToString()
        {
            return string.Format("Copyright (C) {0} {1}", YearString, Company);
        }
    }

    /// <summary>
    /// Names the icon resource shown as the product logo: the icon name, the resource that holds
    /// it and, when it is not the entry assembly, the file of the assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class ProductLogoIconAttribute : Attribute
    {
        public ProductLogoIconAttribute(string productLogoIconName, string resourceName = null, string dllFileName = null)
        {
            ProductLogoIconName = productLogoIconName;
            ResourceName = resourceName;
            DllFileName = dllFileName;
        }

        public string ProductLogoIconName { get; }

        public string ResourceName { get; }

        public string DllFileName { get; }
    }

    /// <summary>
    /// The licence that a chip feature needs: its company, name, id and the option it sets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class QuanenoLicenseAttribute : Attribute
    {
        public QuanenoLicenseAttribute(string companyName, string licenseName, string licenseId, string optionName, string optionValue)
        {
            CompanyName = companyName;
            LicenseName = licenseName;
            LicenseID = licenseId;
            OptionName = optionName;
            OptionValue = optionValue;
        }

        public string CompanyName { get; }

        public string LicenseName { get; }

        public string LicenseID { get; }

        public string OptionName { get; }

        public string OptionValue { get; }
    }
}
