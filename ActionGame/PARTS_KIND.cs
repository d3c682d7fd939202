/*
 * Numbers part kinds from face at 0 to model at 15.
 */
namespace ActionGame {
    using LaSys;

    public enum PARTS_KIND {
        face, 
        body, 
        hand, 
        pants, 
        shirt, 
        shoes, 
        mouth, 
        hoho, 
        mayu, 
        matsuge, 
        hair, 
        hat, 
        socks, 
        eye, 
        megane, 
        model, 
        /// <summary>
        /// Equals 16, the count of kinds above.
        /// </summary>
        MAX
    }
}
