namespace ZaldaDor.Logic
{
    /// <summary>
    /// One pet the player owns: an egg (hatching for LeftHatchTime seconds) or a grown pet with
    /// level, star, quality, energy and experience.
    /// </summary>
    public class CPet
    {
        public long PetID;
        public int ModelID;
        public string PetName = string.Empty;
        public PetPhysiologyState mPetPhysiologyState;
        public int LeftHatchTime;
        public int Level;
        public int Star;
        public int Quality;
        public int CurrentEnergy;
        public int CurrentExperience;
    }
}
