[Option]
ICBody = Ny7P065A
Client = Quaneno
