/*
 * The beam's waveforms, in the order of PlayerWeapon's waveSounds slots and the UI's WaveFormList.
 */
public enum WaveType {
    Sine,
    Triangle,
    Square,
    Sawtooth,
    Rainbow
}
