/*
 * Simulates a spring-driven sensor point that trails a tile's drop position and turns the lag into
 * squash, stretch and tilt on the tile graphics. startAndSetDroppingState puts the sensor back
 * onto the tile and picks a stronger spring for falls than for hints. update is then called with
 * the tile position each step. After the tile lands and the sensor stops rising, a recovery phase
 * eases the sensor back over 40 frames and then stops.
 */
using UnityEngine;

public class GravitySensor {
    public const float DROP_DELTA_TIME = 0.06f;
    public const float DROP_SCALE_DELTA = 0.22f;
    public const float DROP_ROT = 22f;

    const int STABILIZE_FRAMES = 40;

    const float MAG_CLAMP = 16f;
    const float MAG_CLAMP_SQ = 16 * 16;
    const float DY_LIMIT = 20f;
    const float WHEIGHT = 0.07f;
    const float INV_WHEIGHT = 1.0f / WHEIGHT;

    const float DAMPING = 0.9f;
    const float SPRING_FORCE_FACTOR_FALL = 3f;
    const float SPRING_FORCE_FACTOR_HINT = 2f;

    const float RECOVERY_POS_DAMPING = 0.0f;
    const float RECOVERY_SPD_DAMPING = 1.0f;
    const float RECOVERY_STOP_THRESHOLD = 0.001f;

    const float RECOVERY_NEW_POS_DAMPING = 0.2f;

    const float MAX_X = 1f;
    const float MAX_Y = 2.8f;

    Tile _Tile;
    TileGraphics _TileGraphics;
    public Vector2 _SensorPos;
    public Vector2 _Speed;
    bool _Running;
    bool _Landed;
    int _StabilizeFrames;
    float _CurrentSpringF;

    public GravitySensor(Tile t, TileGraphics tg) {
        _Tile = t;
        _TileGraphics = tg;
        // Starts landed and not running, so nothing moves until startAndSetDroppingState is
        // called.
        _SensorPos = new Vector2(t.getDropX(), t.getDropY());
        _Speed = Vector2.zero;
        _Landed = true;
        _StabilizeFrames = STABILIZE_FRAMES;
    }

    public bool running {
        get { return _Running; }
    }

    public void startAndSetDroppingState(bool dropping) {
        _Landed = false;
        // Falls use spring factor 3 and hints use 2; the factor only applies while the sensor
        // moves away from the tile.
        _CurrentSpringF = dropping ? SPRING_FORCE_FACTOR_FALL : SPRING_FORCE_FACTOR_HINT;
        _SensorPos = new Vector2(_Tile.getDropX(), _Tile.getDropY());
        _Speed = Vector2.zero;
        _Running = true;
        _StabilizeFrames = STABILIZE_FRAMES;
    }

    public void stop() {
        _Running = false;
    }

    public void update(float tileX, float tileY) {
        float dx = _SensorPos.x - tileX;
        float dy = _SensorPos.y - tileY;

        // Offsets are clamped to 1 on x and 2.8 on y, and the sensor is moved with them, so the
        // distortion never exceeds the clamp.
        if (dx > MAX_X) {
            dx = MAX_X;
            _SensorPos.x = tileX + MAX_X;
        } else if (dx < -MAX_X) {
            dx = -MAX_X;
            _SensorPos.x = tileX - MAX_X;
        }

        if (dy > MAX_Y) {
            dy = MAX_Y;
            _SensorPos.y = tileY + MAX_Y;
        } else if (dy < -MAX_Y) {
            dy = -MAX_Y;
            _SensorPos.y = tileY - MAX_Y;
        }

        float sx = -dx;
        float sy = -dy;

        // Read before _Landed is updated, so recovery starts on the frame after landing at the
        // earliest, and only once vertical speed is no longer upward.
        bool stopRecovery = _Landed && _Speed.y <= 0;

        // Landing latches once the tile has stopped dropping and the sensor is below it while
        // still moving up.
        _Landed = _Landed || (!_Tile.isDropping() && dy < 0 && _Speed.y > 0);

        if (!stopRecovery) {
            // The position moves with the previous step's speed, before the speed is updated.
            _SensorPos.x += (DROP_DELTA_TIME * _Speed.x);
            _SensorPos.y += (DROP_DELTA_TIME * _Speed.y);

            // When offset and speed share a sign the sensor is moving away, and the restoring
            // force becomes cubic: dy 2 gives -8 times the factor, -24 for falls, instead of -2.
            if (dx * _Speed.x > 0) {
                sx = sx * sx * sx * _CurrentSpringF;
            }

            if (dy * _Speed.y > 0) {
                sy = sy * sy * sy * _CurrentSpringF;
            }

            // A step of 0.06 divided by the weight 0.07 scales the force by about 0.857 before the
            // 0.9 damping.
            _Speed.x += sx * DROP_DELTA_TIME * INV_WHEIGHT;
            _Speed.y += sy * DROP_DELTA_TIME * INV_WHEIGHT;

            _Speed.x *= DAMPING;
            _Speed.y *= DAMPING;

        } else {
            // Recovery pulls the sensor 20 percent of the remaining offset toward the tile each
            // frame.
            _SensorPos.x -= dx * RECOVERY_NEW_POS_DAMPING;
            _SensorPos.y -= dy * RECOVERY_NEW_POS_DAMPING;

            if (--_StabilizeFrames == 0) {
                _Speed.y = 0;
                _Speed.x = 0;
                // Zeroing dx and dy here makes the final scale 1 and the rotation 0 on the
                // stopping frame.
                sx = sy = 0;
                dx = dy = 0;

                stop();
            }
        }

        float sx_ = 1;
        float sy_ = 1;

        // Vertical lag stretches one axis and squashes the other: dy 1 gives x 0.78 and y 1.22.
        // Rotation is 22 degrees per unit of dx.
        sy_ = 1 + dy * DROP_SCALE_DELTA;
        sx_ = 1 - dy * DROP_SCALE_DELTA;

        _TileGraphics.setScaleBottomPivot(sx_, sy_);
        _TileGraphics.setRot(dx * DROP_ROT);
    }

}
