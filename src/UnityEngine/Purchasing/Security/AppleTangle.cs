namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// Decoded from Base64 once, during static initialization. The same array is then passed to
        /// every Data call.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("wm7I5jdRZ1+yemjDOOkrFr0+9WIKNN3tjKS/E+lRHmSl1s6Rbl+2akVkc3YgcX9mfzQFBRkQVTwbFltEfStF93Rkc3YgaFVx93R9Rfd0cUVf8z3zgnh0dHBwdUUXRH5FfHN2IBsRVRYaGxEcARwaGwZVGhNVAAYQeuhIhl48XW+9i7vAzHusK2mjvkhAR0RBRUZDL2J4RkBFR0VMR0RBRUX3cc5F93bW1XZ3dHd3dHdFeHN8cHV293R6dUX3dH9393R0dZHk3HxVFBsRVRYQBwEcExwWFAEcGhtVBRwTHBYUARwaG1U0AAEdGgccAQxE93R1c3xf8z3zghYRcHRF9IdFX3MFGRBVNhAHARwTHBYUARwaG1U0AFNFUXN2IHF+Zmg0BQUZEFU2EAcBAgJbFAUFGRBbFhoYWhQFBRkQFhT1YV6lHDLhA3yLgR74WzXTgjI4ChcZEFUGARQbERQHEVUBEAcYBlUUQ+w5WA3CmPnuqYYC7ocDpwJFOrRVNjRF93RXRXhzfF/zPfOCeHR0dP5s/KuMPhmAct5XRXedbUuNJXymEUBWYD5gLGjG4YKD6eu6Jc+0LSVZVRYQBwEcExwWFAEQVQUaGRwWDFpF9LZzfV5zdHBwcnd3RfTDb/TGSFMSVf9GH4J497qrntZajCYfLhFymQhM9v4mVaZNscTK7zp/HopeiRL6fcFVgr7ZWVUaBcNKdEX5wja6vGwHgCh7oAoq7odQds8g+jgoeIRq8PbwbuxIMkKH3O41+1mhxOVnrXFzZncgJkRmRWRzdiBxf2Z/NAUFauSuazIlnnCYKwzxWJ5D1yI5IJlGQy9FF0R+RXxzdiBxc2Z3ICZEZt2pC1dAv1CgrHqjHqHXUVZkgtTZxEUtmS9xR/kdxvpoqxAGihIrEMkHFBYBHBYQVQYBFAEQGBAbAQZbRcuBBu6bpxF6vgw6Qa3XS4wNih69c3YgaHtxY3FhXqUcMuEDfIuBHvgPRfd0A0V7c3YgaHp0dIpxcXZ3dBkQVTwbFltEU0VRc3YgcX5maDQF4OsPedEy/i6hY0JGvrF6OLthHKSsQwq08iCs0uzMRzeOraAE6wvUJ3hzfF/zPfOCeHR0cHB1dvd0dHUpwE/YgXp7ded+xFRjWwGgSXiuF2O1FkYCgk9yWSOer3pUe6/PBmw6wDALajkeJeM0/LEBF35l9jTyRv/0VRoTVQEdEFUBHRAbVRQFBRkcFhQFGRBVJxoaAVU2NEVrYnhFQ0VBRwEdGgccAQxEY0Vhc3YgcXZmeDQFJxAZHBQbFhBVGhtVAR0cBlUWEAcs0nB8CWI1I2RrAabC/lZOMtagGmNFYXN2IHF2Zng0BQUZEFUnGhoBDFUUBgYAGBAGVRQWFhAFARQbFhBzRXpzdiBoZnR0inFwRXZ0dIpFaPoG9BWzbi58WufHjTE9hRVN62CAUZeepMIFqnowlFK/hBgNmJLAYmIBHBMcFhQBEFUXDFUUGwxVBRQHATytA+pGYRDUAuG8WHd2dHV01vd0fV5zdHBwcnd0Y2sdAQEFBk9aWgLe1gTnMiYgtNpaNMaNjpYFuJPWOVs104IyOAp9K0Vqc3YgaFZxbUVjJd//oK+RiaV8ckLFAABU");
        private static int[] order = new int[] { 59,17,9,33,17,43,22,7,59,14,45,11,34,17,45,36,32,42,48,42,32,32,44,37,56,51,32,42,49,45,36,59,54,54,46,50,36,49,54,48,58,47,49,57,51,47,51,57,54,52,51,58,57,55,55,55,57,58,58,59,60 };
        private static int key = 117;
        
        public static byte[] Data() {
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
