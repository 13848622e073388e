[Option]
ICBody = Ny7P021A
Client = Quaneno
