/*
 * Represents a feature with an id, a type, a state and a three-part version. It converts to and
 * from the shared AppFeature model by copying those six values one by one. Equals compares the
 * same six values, while BecameDirty also consults the base class check. ToString and
 * VersionString format the version as major.minor.hotfix.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;
using SQLite;
using System;

namespace Veldatix.Base.App.Model.Models
{
    public class AppFeature : ModelBase, IEquatable<AppFeature>
    {
        private string _id;
        private FeatureType _type;
        private FeatureState _state;
        private int _majorVersion;
        private int _minorVersion;
        private int _hotfixVersion;

        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        public FeatureType Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }
        public FeatureState State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }
        public int MajorVersion
        {
            get { return _majorVersion; }
            set { SetProperty(ref _majorVersion, value); }
        }
        public int MinorVersion
        {
            get { return _minorVersion; }
            set { SetProperty(ref _minorVersion, value); }
        }
        public int HotfixVersion
        {
            get { return _hotfixVersion; }
            set { SetProperty(ref _hotfixVersion, value); }
        }

        /// <summary>
        /// Compares the six feature values with the earlier copy, stops at the first difference,
        /// and defers to OtherwiseBecameDirty only when all of them match.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            var orig = this.CastOrThrow<AppFeature>(original);
            return Id != orig.Id
                   || Type != orig.Type
                   || State != orig.State
                   || MajorVersion != orig.MajorVersion
                   || MinorVersion != orig.MinorVersion
                   || HotfixVersion != orig.HotfixVersion
                   || OtherwiseBecameDirty(orig);
        }

        /// <summary>
        /// Only the six feature values are set on the new shared object; nothing held in ModelBase
        /// is carried over.
        /// </summary>
        public Shared.Model.Models.AppFeature ConvertToSharedModel()
        {
            return new Shared.Model.Models.AppFeature
            {
                Id = this.Id,
                Type = this.Type,
                State = this.State,
                MajorVersion = this.MajorVersion,
                MinorVersion = this.MinorVersion,
                HotfixVersion = this.HotfixVersion
            };
        }

        /// <summary>
        /// Builds a new entity through the property setters, so each assignment goes through
        /// SetProperty. A null sharedModelFeature throws NullReferenceException at the first read.
        /// </summary>
        public static AppFeature ConvertFromSharedModel(Shared.Model.Models.AppFeature sharedModelFeature)
        {
            return new AppFeature
            {
                Id = sharedModelFeature.Id,
                Type = sharedModelFeature.Type,
                State = sharedModelFeature.State,
                MajorVersion = sharedModelFeature.MajorVersion,
                MinorVersion = sharedModelFeature.MinorVersion,
                HotfixVersion = sharedModelFeature.HotfixVersion
            };
        }
        /// <summary>
        /// Value equality over the six feature values only, so two distinct instances with matching
        /// values are equal whatever their ModelBase state.
        /// </summary>
        public bool Equals(AppFeature other)
        {
            //Check whether the compared object is null.
            if (Object.ReferenceEquals(other, null)) return false;

            //Check whether the compared object references the same data.
            if (Object.ReferenceEquals(this, other)) return true;

            return Id == other.Id &&
                   Type == other.Type &&
                   State == other.State &&
                   MajorVersion == other.MajorVersion &&
                   MinorVersion == other.MinorVersion &&
                   HotfixVersion == other.HotfixVersion;
        }

        /// <summary>
        /// With Id "Scan" and version 2.5.1 this yields "Scan (2.5.1)". A null Id concatenates as
        /// empty, which gives " (2.5.1)".
        /// </summary>
        public override string ToString()
        {
            return Id + " (" + VersionString + ")";
        }

        /// <summary>
        /// Each part is formatted as a plain integer with no padding, so 1, 10 and 0 give "1.10.0".
        /// </summary>
        public string VersionString
        {
            get
            {
                return string.Format("{0}.{1}.{2}", this.MajorVersion, this.MinorVersion, this.HotfixVersion);
            }
        }
    }
}
