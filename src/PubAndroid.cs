/*
 * Holds one Android ad placement's settings as plain serializable fields, without logic.
 */
using System;

[Serializable]
public class PubAndroid {
    public PubChooser.DeviceType device;
    public string identifier;
    public AdProvider provider;
    public AdType type;
    public AdPos posX;
    public AdPos posY;
}
