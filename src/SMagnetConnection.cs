/// <summary>
/// Esta clase creará una conexion magnetica entre las caras de cada objeto.
/// Estas relaciones ocurrirán cuando el jugador suelte una caja de golpe y pegada
/// a la anterior.
/// </summary>
public class SMagnetConnection {
    /// <summary>
    /// Pairs a face of one cube with the touching face of another cube.
    /// </summary>
    public SFacePoleCube own_face;
    public SFacePoleCube other_face;

	public SMagnetConnection () {
	
	}
}
