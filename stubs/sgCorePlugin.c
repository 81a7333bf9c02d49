/* Stand-in for the native modelling plugin sgCorePlugin: builds a small house from its own geometry. */
#include <math.h>
#include <stdlib.h>

typedef struct Part { struct Part *next; int count, filled, material; double matrix[16], *vertexes, *normals, *uvs; } Part;
static Part *head, *tail;
static int parts;

/* One triangle: its vertexes, its unit normal at each, and UVs in thousandths projected on the axis plane it faces. */
static void triangle(Part *o, const double *a, const double *b, const double *c)
{
	const double *q[3] = { a, b, c };
	double u[3], w[3], n[3], l;
	int i, k, axis;
	for (i = 0; i < 3; i++) { u[i] = b[i] - a[i]; w[i] = c[i] - a[i]; }
	n[0] = u[1] * w[2] - u[2] * w[1];
	n[1] = u[2] * w[0] - u[0] * w[2];
	n[2] = u[0] * w[1] - u[1] * w[0];
	l = sqrt(n[0] * n[0] + n[1] * n[1] + n[2] * n[2]);
	axis = fabs(n[0]) >= fabs(n[1]) && fabs(n[0]) >= fabs(n[2]) ? 0 : fabs(n[1]) >= fabs(n[2]) ? 1 : 2;
	for (k = 0; k < 3; k++, o->filled++)
	{
		for (i = 0; i < 3; i++)
		{
			o->vertexes[3 * o->filled + i] = q[k][i];
			o->normals[3 * o->filled + i] = n[i] / l;
		}
		o->uvs[2 * o->filled] = q[k][axis == 0 ? 1 : 0] * 1000;
		o->uvs[2 * o->filled + 1] = q[k][axis == 2 ? 1 : 2] * 1000;
	}
}

static void corner(double *r, const double *outline, int i, double z) { r[0] = outline[2 * i]; r[1] = outline[2 * i + 1]; r[2] = z; }

/* A part: a counter-clockwise outline in the XY plane extruded to depth along Z, placed at (x, y, z) by its matrix,
   which first turns it a quarter about Y (local Z to X) when side is set. */
static void extrude(int material, int points, const double *outline, double depth, int side, double x, double y, double z)
{
	Part *o = calloc(1, sizeof *o);
	double a[3], b[3], c[3], d[3];
	int i;
	o->count = 4 * points - 4;
	o->material = material;
	o->vertexes = malloc(o->count * 9 * sizeof(double));
	o->normals = malloc(o->count * 9 * sizeof(double));
	o->uvs = malloc(o->count * 6 * sizeof(double));
	o->matrix[0] = o->matrix[5] = o->matrix[10] = o->matrix[15] = 1;
	if (side) { o->matrix[0] = o->matrix[10] = 0; o->matrix[2] = -1; o->matrix[8] = 1; }
	o->matrix[12] = x; o->matrix[13] = y; o->matrix[14] = z;
	for (i = 0; i < points; i++)
	{
		corner(a, outline, i, 0); corner(b, outline, (i + 1) % points, 0);
		corner(c, outline, (i + 1) % points, depth); corner(d, outline, i, depth);
		triangle(o, a, b, c);
		triangle(o, a, c, d);
	}
	for (i = 1; i + 1 < points; i++)
	{
		corner(a, outline, 0, depth); corner(b, outline, i, depth); corner(c, outline, i + 1, depth);
		triangle(o, a, b, c);
		corner(a, outline, 0, 0); corner(b, outline, i + 1, 0); corner(c, outline, i, 0);
		triangle(o, a, b, c);
	}
	if (tail) tail->next = o; else head = o;
	tail = o;
	parts++;
}

void sgFree(void)
{
	while (head)
	{
		Part *next = head->next;
		free(head->vertexes); free(head->normals); free(head->uvs); free(head);
		head = next;
	}
	tail = 0;
	parts = 0;
}

void sgInit(void) { sgFree(); }

void sgCreateHouseModel(void)
{
	const double walls[] = { 0, 0, 4, 0, 4, 3, 0, 3 }, roof[] = { 0, 0, 4, 0, 2, 2 }, door[] = { 0, 0, 1, 0, 1, 2, 0, 2 };
	extrude(0, 4, walls, 5, 0, 0, 0, 0);
	extrude(1, 3, roof, 5, 0, 0, 3, 0);
	extrude(2, 4, door, 0.1, 1, 4, 0, 3);
}

Part *sgGetHeadObject(void) { return head; }
Part *sgGetNextObject(Part *o) { return o->next; }
int sgGetObjectsCount(void) { return parts; }
int sgGetObjectTrianglesCount(Part *o) { return o->count; }
double *sgGetObjectMatrix(Part *o) { return o->matrix; }
double *sgGetObjectVertexes(Part *o) { return o->vertexes; }
double *sgGetObjectNormals(Part *o) { return o->normals; }
double *sgGetObjectUVs(Part *o) { return o->uvs; }
int sgGetObjectMaterialIndex(Part *o) { return o->material; }
